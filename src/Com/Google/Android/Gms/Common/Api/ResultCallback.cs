namespace Com.Google.Android.Gms.Common.Api {
	/// <summary>
	/// A callback to be invoked when the Result of an Api call is complete.
	/// </summary>
	/// @param <R> the type of Result provided
	public interface ResultCallback<R>  where R : Com.Google.Android.Gms.Common.Api.Result  {
		/// <summary>
		/// Called when the Result is ready.
		/// </summary>
		/// <param name="arg"> The {@code Result} returned by the call. </param>
		void onResult(R arg);
	}
}
