/*
 * Groups Setting entries under a JaSettingsChapters value, with a title, brief text and an IsActiv
 * flag; the constructor creates an empty Settings list.
 */
using System.Collections.Generic;

namespace PeltaTro.Agenda.Web
{
    public class SettingsChapter
    {
        public SettingsChapter()
        {
            Settings = new List<Setting>();
        }

        public int SettingsChapterId { get; set; }
        public JaSettingsChapters Chapter { get; set; }
        public string Title { get; set; }
        public string BriefOverview { get; set; }
        public bool IsActiv { get; set; }
        public virtual ICollection<Setting> Settings { get; set; }
    }
}
