/*
 * Describes a content pack stored in the SQLite packs table and read from JSON, identified by
 * reference and version. Its category list is mapped only from JSON and has no SQLite column.
 */
using System.Collections.Generic;
using RaltaRa.LitJson;
using Newtonsoft.Json;
using UnityEngine.Assertions;

namespace Model
{
    [SQLiteTableName("packs")]
    public class Pack
    {
        [SQLiteColumnName("reference")]
        [JsonAlias("reference", false)]
        public string Reference { get; set; }

        [SQLiteColumnName("version")]
        [JsonAlias("version", false)]
        public int Version { get; set; }

        [SQLiteColumnName("global_content")]
        [JsonAlias("global_content", false)]
        public bool GlobalContent { get; set; }

        [JsonAlias("categories", false)]
        public List<Category> Categories { get; set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Pack()
        {
        }

        /// <summary>
        /// Constructor specifying a reference, and category hierarchy.
        /// </summary>
        public Pack(string reference, int version, List<Category> categories, bool globalContent = true)
        {
            // GlobalContent defaults to true when the caller omits it, so only an explicit false
            // produces a non-global pack.
            Reference = reference;
            Version = version;
            Categories = categories;
            GlobalContent = globalContent;
        }
    }
}
