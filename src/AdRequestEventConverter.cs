using System;
using Velrilix.Library.Analog.Events;
using Velrilix.Library.Analog.Events.Base;

/// <summary>
/// <c>AdRequestEventConverter</c> is a class that knows how to convert Jeopardy
/// AdRequest AnalogEvents into an Analog library format.
/// 
/// Example event:
///
///    var event = new AnalogEvent()
///        .EventData("event_category", "ad")
///        .EventData("event_type", "end_game_ad_load");
///
/// Supported types:
///
/// event_type = 'end_game_ad_load' --> 'interstitial'
/// event_type = 'rewarded_ads_button_click' --> 'rewarded'
/// </summary>
public class AdRequestEventConverter : EventConverter {

	public AdRequestEventConverter() {
	}

	public override BaseEvent Convert(AnalogEvent analogEvent) {
		// event_type and velrilix_ad_id are required. Every type other than
		// "rewarded_ads_button_click" is reported as an interstitial request.
		var eventType = (string)analogEvent[ "event_type" ];
		var adId = (string)analogEvent[ "velrilix_ad_id" ];
		var adType = "interstitial";
		if( eventType == "rewarded_ads_button_click" ) {
			adType = "rewarded";
		}

		var baseEvent = new AdRequest( adType, "admob", adId );

		// Add the placement if it's sent in the analogEvent
		if( analogEvent.ContainsKey( "location" ) ) {
			var location = (string)analogEvent[ "location" ];
			baseEvent.SetPlacement( location );
		}

		return baseEvent;
	}

}
