/*
 * Adapts HTTP responses to typed success and failure handlers and defines the base record those
 * handlers receive. On success the body is deserialized into T, while failure passes only the
 * response's error text. NetworkDataRecord holds the bucket, collection, key, _tv and _force
 * fields, which JSON maps to underscore-prefixed names, plus a local dirty flag.
 */
using UnityEngine;
using RaltaRa.LitJson;

namespace RaltaRa
{
	public class NetworkDataWrapper<T> where T : NetworkDataRecord
	{
		public delegate void HandlerSuccess (T networkEvent);
		public delegate void HandlerFailure (string reason);

		public HandlerSuccess dataManagerSuccess = null;
		public HandlerFailure dataManagerFailure = null;

		T passedObj = null;

		public NetworkDataWrapper (HandlerSuccess success, HandlerFailure failure, T obj = null)
		{
			dataManagerSuccess = success;
			dataManagerFailure = failure;
			passedObj = obj;
		}

		public void networkSuccess (HTTPResponse response)
		{
			if (dataManagerSuccess == null)
				return;

			// deserialize our object
			T njson = JsonMapper.ToObject<T> (response.Body);

			// With a passed record, only the header fields are copied from the reply onto it. Its
			// other fields keep their local values, and its dirty flag is cleared.
			if (passedObj != null) {
				njson.CopyHeaders (passedObj);
				passedObj.IsDirty = false;

				// were we passed an object with Get()? if so we probably want to update it
				// returning a new object will break Unity's reference model for any associated components
				dataManagerSuccess (passedObj);
			} else {
				njson.IsDirty = false;
				dataManagerSuccess (njson);
			}
		}

		public void networkFailure (HTTPResponse response)
		{
			if (dataManagerFailure != null)
				dataManagerFailure (response.Error);
		}
	}

	public abstract class NetworkDataRecord
	{
		[JsonAlias ("_key", false)]
		public string DataKey;

		[JsonAlias ("_force", false)]
		public bool DataForce;

		[JsonAlias ("_tv", false)]
		public long DataTv;

		[JsonAlias ("_bucket", false)]
		public string DataBucket;

		[JsonAlias ("_collection", false)]
		public string DataCollection;

		public bool IsDirty = false;

		public override string ToString()
		{
			System.Text.StringBuilder text = new System.Text.StringBuilder ("[ndr] ");

			text.AppendFormat ("{0}/{1}/{2}@{3}", DataBucket, DataCollection, DataKey, DataTv);

			return text.ToString ();
		}

		public void CopyHeaders (NetworkDataRecord target)
		{
			target.DataKey = DataKey;
			target.DataBucket = DataBucket;
			target.DataTv = DataTv;
			target.DataCollection = DataCollection;
		}

		/// <summary>
		/// Assigns through a reference and marks the record dirty. A later successful store or
		/// fetch clears the flag.
		/// </summary>
		internal void SetField<TParam>(ref TParam field, TParam value)
		{
			field = value;
			IsDirty = true;
		}
	}
}
