/*
 * Picks a converter for each AnalogEvent by looking up its event_type first and its event_category
 * second, and returns that converter's BaseEvent. The converters are built once as static fields
 * and shared across all calls, and several map entries point at the same instance. An entry in the
 * type map wins over the category map, so "ab_test_join" goes to the AB test converter whatever
 * its category. An event that matches neither map yields null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Library.Analog.Events;
using Velrilix.Library.Analog.Events.Base;

/// Converts AnalogEvents into events supported by the Analog conversion service
/// There are only a few categories that get static events, and the rest are handled by generic events
/// if new categories are needed, they can be added to the Generic Event Categories
public static class AnalogEventConverter {

	/// <summary>
	/// These instances are shared by several map entries, while converters used for only one key
	/// are built inline in the maps. Static initializers run in textual order, so these fields must
	/// stay above the two maps, or the maps would capture null.
	/// </summary>
	private static readonly ABTestEventConverter ABTestEventConverterInstance =
		new ABTestEventConverter();
	private static readonly AdRequestEventConverter AdRequestEventConverterInstance =
		new AdRequestEventConverter();
	private static readonly AdResponseEventConverter AdResponseEventConverterInstance =
		new AdResponseEventConverter();
	private static readonly ApplicationOpenEventConverter ApplicationOpenEventConverterInstance =
		new ApplicationOpenEventConverter();
	private static readonly GenericEventConverter GenericEventConverterInstance =
		new GenericEventConverter();
	private static readonly IAPResponseEventConverter IAPResponseEventConverterInstance =
		new IAPResponseEventConverter();
	private static readonly SocialEventConverter SocialEventConverterInstance =
		new SocialEventConverter();

	/// <summary>
	/// This is the fallback, read only when event_type has no entry. Only "core_game" and
	/// "transaction" get dedicated converters. "ui_ftue" goes to the generic converter, which
	/// reports it under category "ftue".
	/// </summary>
	private static readonly Dictionary<string, EventConverter> EventCategoryMap =
		new Dictionary<string, EventConverter>() {
		{ "achievement", GenericEventConverterInstance },
		{ "collectibles", GenericEventConverterInstance },
		{ "core_game", new MatchActionEventConverter() },
		{ "event_tournament", GenericEventConverterInstance },
		{ "goals", GenericEventConverterInstance },
		{ "lto", GenericEventConverterInstance },
		{ "stage_mastery", GenericEventConverterInstance },
		{ "transaction", new TransactionEventConverter() },
		{ "ui", GenericEventConverterInstance },
		{ "ui_ftue", GenericEventConverterInstance }
	};
	/// <summary>
	/// The collection initializer adds each entry with Add, so a duplicate key would throw when the
	/// class is first initialized.
	/// </summary>
	private static readonly Dictionary<string, EventConverter> EventTypeMap =
		new Dictionary<string, EventConverter>() {
		{ "ab_test_exit", ABTestEventConverterInstance },
		{ "ab_test_join", ABTestEventConverterInstance },
		{ "application_crash_unhandled_exception", new AppCrashEventConverter() },
		{ "application_install", new ApplicationInstallEventConverter() },
		{ "application_open", ApplicationOpenEventConverterInstance },
		{ "application_quit", GenericEventConverterInstance },
		{ "application_resume", ApplicationOpenEventConverterInstance },
		{ "content_download_end", new EventLoadEndEventConverter() },
		{ "content_download_start", new EventLoadStartEventConverter() },
		{ "end_game_ad_disappear", AdResponseEventConverterInstance },
		{ "end_game_ad_load", AdRequestEventConverterInstance },
		{ "end_game_ad_load_complete", GenericEventConverterInstance },
		{ "end_game_ad_load_failed", AdResponseEventConverterInstance },
		{ "facebook_connect", new FacebookConnectEventConverter() },
		{ "facebook_login_fail", SocialEventConverterInstance },
		{ "facebook_login_success", SocialEventConverterInstance },
		{ "fb_friends", SocialEventConverterInstance },
		{ "fb_logout_failure", SocialEventConverterInstance },
		{ "fb_logout_success", SocialEventConverterInstance },
		{ "game_end", new MatchEndEventConverter() },
		{ "game_start", new MatchStartEventConverter() },
		{ "gamecenter_login_fail", SocialEventConverterInstance },
		{ "gamecenter_login_success", SocialEventConverterInstance },
		{ "gamecenter_logout_failure", SocialEventConverterInstance },
		{ "gamecenter_logout_success", SocialEventConverterInstance },
		{ "googleplay_login_success", SocialEventConverterInstance },
		{ "googleplay_login_fail", SocialEventConverterInstance },
		{ "googleplay_logout_failure", SocialEventConverterInstance },
		{ "googleplay_logout_success", SocialEventConverterInstance },
		{ "guest_login_fail", SocialEventConverterInstance },
		{ "guest_login_success" , SocialEventConverterInstance },
		{ "iap_purchase", IAPResponseEventConverterInstance },
		{ "iap_purchase_fail", IAPResponseEventConverterInstance },
		{ "iap_request", new IAPRequestEventConverter() },
		{ "new_user", new ApplicationUpdateUserIdEventConverter() },
		{ "rewarded_ads_button_click", AdRequestEventConverterInstance },
		{ "rewarded_ads_complete", AdResponseEventConverterInstance },
		{ "server_time_lose", GenericEventConverterInstance },
		{ "server_time_regained", GenericEventConverterInstance },
		{ "update_user", new ApplicationUpdateUserIdEventConverter() }
	};

	
	/// <summary>
	/// Converting an AnalogEvent into an Analog BaseEvent
	/// </summary>
	/// <param name="analogEvent">Analog event.</param>
	public static BaseEvent Convert( AnalogEvent analogEvent ) {
		// Both keys are required even when only the type decides the route. A missing key throws
		// KeyNotFoundException, a non-string value throws InvalidCastException, and a null value
		// makes TryGetValue throw ArgumentNullException.
		var eventCategory = (string)analogEvent[ "event_category" ];
		var eventType = (string)analogEvent[ "event_type" ];

		EventConverter eventConverter;
		// On a miss, TryGetValue sets eventConverter to null, so the null check below serves as
		// the found test.
		EventTypeMap.TryGetValue( eventType, out eventConverter );
		if( eventConverter != null ) {
			return eventConverter.Convert( analogEvent );
		}

		// For example, category "ui" with type "ui_pushed" has no type entry, so it reaches the
		// generic converter here.
		EventCategoryMap.TryGetValue( eventCategory, out eventConverter );
		if( eventConverter != null ) {
			return eventConverter.Convert( analogEvent );
		}

		// AnalogEvent.Dispatch passes this result straight to Send without checking for null.
		return null;
	}

}
