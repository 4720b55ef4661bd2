/*
 * Attributes that carry JSON mapping options for fields, properties and types; they only store the
 * options for whatever code inspects them.
 */
using System;
using System.Collections.Generic;

namespace RaltaRa.LitJson
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class JsonIgnore : Attribute
	{
		public JsonIgnore() {
			// With no argument both the Serializing and Deserializing flags are set.
			Usage = JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing;
		}

		public JsonIgnore(JsonIgnoreWhen usage) {
			Usage = usage;
		}

		public JsonIgnoreWhen Usage {
			get; private set;
		}
	}
	/// <summary>
	/// AllowMultiple lets one type carry several of these, each holding its own set of names.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
	public class JsonIgnoreMember : Attribute
	{
		/// <summary>
		/// The cast selects the ICollection overload; without it the call would resolve to this
		/// same constructor.
		/// </summary>
		public JsonIgnoreMember(params string[] members) : this((ICollection<string>)members) {
		}

		public JsonIgnoreMember(ICollection<string> members) {
			// The HashSet drops duplicate names, and calling with no names gives an empty set.
			Members = new HashSet<string>(members);
		}

		public HashSet<string> Members {
			get; private set;
		}
	}
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class JsonInclude : Attribute
	{
		public JsonInclude() {
		}
	}
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class JsonAlias : Attribute
	{
		/// <summary>
		/// Unless acceptOriginalName is passed as true, only the alias is recorded as accepted.
		/// </summary>
		public JsonAlias(string aliasName, bool acceptOriginalName = false) {
			Alias = aliasName;
			AcceptOriginal = acceptOriginalName;
		}

		public string Alias {
			get; private set;
		}

		public bool AcceptOriginal {
			get; private set;
		}
	}
}
