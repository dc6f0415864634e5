/*
 * Wraps the StringManager lookups with typeof(S) as the owning type, so callers give only a
 * numeric id and an English fallback, for example S.Get(53, "Save Log").
 */
using TELTATRO.CoreKit;
using TELTATRO.CatapultProjectKit;

namespace TELTATRO.CatapultProjectImportUserInterfaceKit
{
    /// <summary>
    /// Holds all of the localized strings for this kit. 
    /// </summary>
    internal abstract class S : StringManager
    {

        #region Static interface
        public static string Get(int id, string s) {
            return StringManager.Get(typeof(S), id, s);
        }

        /// <summary>
        /// Same lookup as Get, but for the given list of languages.
        /// </summary>
        public static string Get(TELTATRO.CoreKit.StringList langs, int id, string s) {
            return StringManager.Get(langs, typeof(S), id, s);
        }

        public static string GetSL(int id, string s) {
            return StringManager.GetSL(typeof(S), id, s);
        }
        #endregion


    }
}
