using CalbeVo.Diagnostic;

namespace CalbeVo.Extensions
{
    public static class JuliewExtension
    {
        /// <summary>
        /// Extraction du Path de Cyvelix depuis le registre
        /// </summary>
        /// <param name="reg"></param>
        /// <returns></returns>
        public static string GetCyvelixPath(this Juliew.Registries reg)
        {
            // Returns null when ReadPrgPath reports failure, so callers must check for null rather
            // than rely on an exception.
            if (reg.ReadPrgPath(out string path))
                return path;
            else
                return null;
        }
    }
}
