using System;
using Velrilix.Library.Analog.Events;
using Velrilix.Library.Analog.Events.Base;

/// <summary>
/// <c>AdResponseEventConverter</c> is a class that knows how to convert Jeopardy
/// AdResponse AnalogEvents into an Analog library format.
/// 
/// Example event:
///
///    var event = new AnalogEvent()
///	.EventData( "event_category", "ad" )
///	.EventData( "event_type", "end_game_ad_disappear" );
///
/// Supported types:
///
///	event_type = 'end_game_ad_disappear' --> status = success, ad_type = interstitial
///	event_type = 'end_game_ad_load_failed' --> status = fail, ad_type = interstitial
///	event_type = 'replay_ad_load_failed' --> status = fail, ad_type = interstitial
///	event_type = 'rewarded_ads_complete' --> status = success, ad_type = rewarded
/// </summary>
public class AdResponseEventConverter : EventConverter {
	public AdResponseEventConverter() {
	}

	public override BaseEvent Convert(AnalogEvent analogEvent) {
		var eventType = (string)analogEvent[ "event_type" ];
		var adId = (string)analogEvent[ "velrilix_ad_id" ];
		var adType = "interstitial";
		var status = "success";
		// Rewarded completion is always a success. Only the two load-failed types give "fail", so
		// any other type, including "end_game_ad_disappear", is a successful interstitial.
		if( eventType == "rewarded_ads_complete" ) {
			adType = "rewarded";
		} else if( eventType == "end_game_ad_load_failed" || eventType == "replay_ad_load_failed" ) {
			status = "fail";
		}

		var adResponseStatus = GetStatus( status );

		var baseEvent = new AdResponse( adType, "admob", adResponseStatus, adId );

		// Add the placement if it's sent in the analogEvent
		if( analogEvent.ContainsKey( "location" ) ) {
			var location = (string)analogEvent[ "location" ];
			baseEvent.SetPlacement( location );
		}

		return baseEvent;
	}

	/// Return the appropriate status type for the given status string
	private AdResponse.Status GetStatus( string status ) {
		// The parse ignores case, so "success" and "fail" must match AdResponse.Status names
		// regardless of case. A string with no matching name throws ArgumentException.
		return (AdResponse.Status)Enum.Parse( typeof(AdResponse.Status), status, true );
	}

}
