using System;
using System.Collections.Generic;
using Velrilix.Library.Analog.Events;
using Velrilix.Library.Analog.Events.Base;

/// <summary>
/// <c>SocialEventConverter</c> is a class that knows how to convert
/// FacebookLogin AnalogEvents into an Analog library format.
///
/// Currently this class is supporting the following event_types:
/// 	"facebook_login_fail"
/// 	"facebook_login_success"
/// 	"facebook_connect"
/// 	"fb_friends"
/// 	"fb_logout_failure"
/// 	"fb_logout_success"
///
/// 	"googleplay_login_success"
/// 	"googleplay_login_fail"
/// 	"googleplay_logout_failure" (not implemented yet)
/// 	"googleplay_logout_success"
/// 	
/// 	"gamecenter_login_success"
/// 	"gamecenter_login_fail"
/// 	"gamecenter_logout_failure" (not implemented yet)
/// 	"gamecenter_logout_success"
///
/// 	"guest_login_fail" (not implemented yet)
/// 	"guest_login_success" (not implemented yet)
///
/// Example event:
///
///    var event = new AnalogEvent()
///        .EventData( "event_category", "social" )
///        .EventData( "event_type", "facebook_login_success" )
/// </summary>
public class SocialEventConverter : EventConverter {

	private HashSet<string> exceptions = new HashSet<string>() {
		"event_category",
		"event_type"
	};

	public SocialEventConverter() {
	}

	///<inheritdoc/>
	public override BaseEvent Convert(AnalogEvent analogEvent) {
		var eventType = (string)analogEvent[ "event_type" ];

		var category = default(string);
		var actionName = default(string);

		// The Facebook types share the category "facebook_connect". "fb_friends" is also renamed
		// to "facebook_friends".
		switch(eventType) {
		case "facebook_login_fail":
		case "facebook_login_success":
		case "fb_logout_failure":
		case "fb_logout_success":
			category = "facebook_connect";
			actionName = eventType;
			break;
		case "fb_friends":
			category = "facebook_connect";
			actionName = "facebook_friends";
			break;
		default:
			// Every other type takes the text before the first underscore as its category. For
			// example, "googleplay_login_success" gives "googleplay" and "guest_login_fail" gives
			// "guest". A type without underscores becomes its own category.
			category = eventType.Split('_')[0];
			actionName = eventType;
			break;
		}

		var baseEvent = new GenericEvent( category, actionName );

		AddAllEventData( baseEvent, analogEvent, exceptions );
		return baseEvent;
	}
}
