/*
 * An item mapped to a database by data annotations and serialized through DataContract, with
 * DynamikActuLocal adding a post id, a favorite flag and a read flag. The stored columns and the
 * DataMember set differ: MotsCle and ListPosteId are neither stored nor marked DataMember, while
 * ListPosteString is stored but not marked.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Runtime.Serialization;


namespace PeltaTro.DynamikActu
{
    [DataContract]
    public class DynamikActu
    {
        /// <summary>
        /// Identity key generated by the database on insert.
        /// </summary>
        [Key]
        [DataMember]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        [DataMember]
        [Display(Name ="Nom")]
        public string Name { get; set; }
        [DataMember]
        [Display(Name="Est Urgent")]
        public bool IsUrgency { get; set; }
        /// <summary>
        /// IsActif and IsArchive both start as true on new instances.
        /// </summary>
        [DataMember]
        [Display(Name="Actif")]
        public bool IsActif { get; set; } = true;
        [DataMember]
        [Display(Name ="Données")]
        public string ContentData { get; set; }
        [NotMapped]
        public string[] MotsCle { get; set; }
        [DataMember]
        [Display(Name="Date de début")]
        public System.DateTime DateDebut { get; set; }
        [DataMember]
        [Display(Name="Date de fin")]
        public System.DateTime DateFin { get; set; }
        [DataMember]
        [ForeignKey("TemplateIhm")]
        public int TemplateIhmId { get; set; }
        [DataMember]
        [Display(Name="Date de Création")]
        public System.DateTime DateCreation { get; set; }
        /// <summary>
        /// This list lives only in memory; ListPosteString below is its persisted form.
        /// </summary>
        [NotMapped]
        public List<string> ListPosteId { get; set; }
        /// <summary>
        /// Stored form of ListPosteId as a comma-separated string. A null ListPosteId reads as
        /// null, and setting null clears it; setting an empty string yields one empty id.
        /// </summary>
        public string ListPosteString
        {
            get
            {
                return ListPosteId == null ? null : string.Join(",",ListPosteId);
            }
            set
            {
                ListPosteId = value == null ? null : value.Split(',').ToList();
            }
        }
        [DataMember]
        [Display(Name="Est archivé")]
        public bool IsArchive { get; set; } = true;
        [DataMember]
        public virtual TemplateIhm TemplateIhm { get; set; }
    }

    [DataContract]
    public class DynamikActuLocal : DynamikActu
    {
        public DynamikActuLocal():base(){}
        [DataMember]
        public int IdPoste { get; set; }
        [DataMember]
        public bool IsFavoris { get; set; }
        /// <summary>
        /// Get-only and always true, whatever the item's state.
        /// </summary>
        [DataMember]
        public bool IsLu { get { return true; } }

        /// <summary>
        /// Copies seven fields only; IsUrgency, DateCreation, MotsCle, ListPosteId and TemplateIhm
        /// stay unset, and IsArchive keeps its default of true instead of the source's value.
        /// </summary>
        public DynamikActuLocal(DynamikActu da):base()
        {
            ContentData = da.ContentData;
            DateDebut = da.DateDebut;
            DateFin = da.DateFin;
            Id = da.Id;
            IsActif = da.IsActif;
            Name = da.Name;
            TemplateIhmId = da.TemplateIhmId;
        }
        /// <summary>
        /// Same copy as the one-argument constructor, then sets IsFavoris; the parameter shadows
        /// the property, hence the this qualifier.
        /// </summary>
        public DynamikActuLocal(DynamikActu da,bool IsFavoris) : base()
        {
            ContentData = da.ContentData;
            DateDebut = da.DateDebut;
            DateFin = da.DateFin;
            Id = da.Id;
            IsActif = da.IsActif;
            Name = da.Name;
            TemplateIhmId = da.TemplateIhmId;
            this.IsFavoris = IsFavoris;
        }
    }
    
}
