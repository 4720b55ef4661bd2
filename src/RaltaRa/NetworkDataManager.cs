/*
 * Stores and fetches records at one HTTP endpoint, addressing each record by bucket, collection
 * and key. The Store overloads fill in those three fields, with "default" for any not given, then
 * post the record as JSON. Get sends them as form fields on an authenticated GET. Both hand the
 * response to a NetworkDataWrapper, which deserializes it and calls the caller's handlers.
 */
using UnityEngine;
using RaltaRa.LitJson;

using System;

namespace RaltaRa
{
	public class NetworkDataManager
	{
		public string Endpoint {
			get;
			set;
		}

		public NetworkDataManager (string url)
		{
			Endpoint = url;
		}

		/// <summary>
		/// Throws ArgumentException before any request if bucket, collection or key is null or
		/// empty. A null record throws NullReferenceException at the first check.
		/// </summary>
		public void Store<T> (T record, NetworkDataWrapper<T>.HandlerSuccess onSuccess, NetworkDataWrapper<T>.HandlerFailure onFailure) where T : NetworkDataRecord
		{
			// validation
			if (string.IsNullOrEmpty (record.DataBucket)) {
				throw new ArgumentException ("Parameter cannot be null", "DataBucket");
			}

			if (string.IsNullOrEmpty (record.DataCollection)) {
				throw new ArgumentException ("Parameter cannot be null", "DataCollection");
			}

			if (string.IsNullOrEmpty (record.DataKey)) {
				throw new ArgumentException ("Parameter cannot be null", "DataKey");
			}
				
			HTTPRequest request = HTTP.AuthPOSTJson (Endpoint, record);

			// The wrapper keeps the original record, so on success the reply's header fields are
			// copied onto it and that same instance is handed back.
			NetworkDataWrapper<T> wrapper = new NetworkDataWrapper<T> (onSuccess, onFailure, record);

			request.Send ((response) => wrapper.networkSuccess (response), (response) => wrapper.networkFailure (response));
		}

		public void Store<T> (T record, string key, NetworkDataWrapper<T>.HandlerSuccess onSuccess, NetworkDataWrapper<T>.HandlerFailure onFailure) where T : NetworkDataRecord
		{
			Store<T> (record, key, "default", onSuccess, onFailure);
		}

		public void Store<T> (T record, string key, string collection, NetworkDataWrapper<T>.HandlerSuccess onSuccess, NetworkDataWrapper<T>.HandlerFailure onFailure) where T : NetworkDataRecord
		{
			Store<T> (record, key, collection, "default", onSuccess, onFailure);
		}

		/// <summary>
		/// Overwrites the record's key, collection and bucket in place, so the caller's object
		/// keeps these values after the call.
		/// </summary>
		public void Store<T> (T record, string key, string collection, string bucket, NetworkDataWrapper<T>.HandlerSuccess onSuccess, NetworkDataWrapper<T>.HandlerFailure onFailure) where T : NetworkDataRecord
		{
			record.DataKey = key;
			record.DataCollection = collection;
			record.DataBucket = bucket;

			Store<T> (record, onSuccess, onFailure);
		}
		public void Get<T> (string key, NetworkDataWrapper<T>.HandlerSuccess onSuccess, NetworkDataWrapper<T>.HandlerFailure onFailure) where T : NetworkDataRecord
		{
			Get<T> (key, "default", onSuccess, onFailure);
		}

		public void Get<T> (string key, string collection, NetworkDataWrapper<T>.HandlerSuccess onSuccess, NetworkDataWrapper<T>.HandlerFailure onFailure) where T : NetworkDataRecord
		{
			Get<T> (key, collection, "default", onSuccess, onFailure);
		}

		public void Get<T> (string key, string collection, string bucket, NetworkDataWrapper<T>.HandlerSuccess onSuccess, NetworkDataWrapper<T>.HandlerFailure onFailure) where T : NetworkDataRecord
		{
			string url = Endpoint;

			WWWForm post = new WWWForm ();

			post.AddField ("_bucket", bucket);
			post.AddField ("_collection", collection);
			post.AddField ("_key", key);

			// form encoding for GET args
			HTTPRequest request = HTTP.AuthGET (url, post);

			// No record is passed, so success delivers a new object deserialized from the response
			// body.
			NetworkDataWrapper<T> wrapper = new NetworkDataWrapper<T> (onSuccess, onFailure, null);

			request.Send ((response) => wrapper.networkSuccess (response), (response) => wrapper.networkFailure (response));
		}

		/// <summary>
		/// Only the record's address is reused. Because Get passes no record, the handler receives
		/// a fresh object, not the original.
		/// </summary>
		public void Refresh<T> (T record, NetworkDataWrapper<T>.HandlerSuccess onSuccess, NetworkDataWrapper<T>.HandlerFailure onFailure) where T : NetworkDataRecord
		{
			Get<T> (record.DataKey, record.DataCollection, record.DataBucket, onSuccess, onFailure);
		}
	}
}
