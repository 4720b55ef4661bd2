namespace Com.Google.Android.Gms.Common.Api {

	/// <summary>
	/// Base of every result type, and ResultCallback constrains its parameter to it.
	/// </summary>
	public interface Result  {
		/// <summary>
		/// Returns the <code>Status</code> of this result.
		/// </summary>
		/// <returns> The <code>Status</code> of the result. </returns>
		Status getStatus();
	}
}
