using System;
using System.Collections.Generic;
using Velrilix.Library.Analog.Events;
using Velrilix.Library.Analog.Events.Base;

/// <summary>
/// <c>TransactionEventConverter</c> is a class that knows how to convert Analog TransactionEvents into an Analog library format.
/// 
/// Example event:
///
///    var event = new AnalogEvent()
///        .EventData( "event_category", "transaction" )
///        .EventData( "event_type", "transaction_item" )
///        .EventData( "amount", 0 )
///        .EventData( "amount_before_event", 0 )
///        .EventData( "item", "dabber" )
///        .EventData( "source_sink", "match_failure_top_off" );
///
/// The following table outlines how arguments will be persisted to the
/// event in Snowplow
/// 
/// event_type: ItemTransaction, CurrencyTransaction
/// name: event_name
/// type: transaction_type (optional)
/// amount: amount
/// amount_before_event: starting_balance (optional)
/// item: item_name
/// source_sink: transaction_source
///
/// And the following event types are supported (above names are Analog
/// names):
/// match_action_boost
/// match_extend_game
/// boost_timeout_add
/// collectible_use
/// daily_deal_purchase
/// guest_transfer
/// hint_failure_buy
/// hint_failure_rewarded_ad
/// match_failure_revive
/// match_failure_top_off
/// collectible_get
/// vending_machine_prize
/// daily_prize
/// referral_accept
/// referral_send
/// reward
/// vending_machine_failure_buy
/// activation_purchase
/// energy_purchase
/// material_purchase
/// soft_currency_purchase
/// ticket_purchase
/// item_exchange
/// match_end
/// boost_timeout
/// timer_extension
///
/// </summary>
public class TransactionEventConverter : EventConverter {

	/// <summary>
	/// This holds keys that are passed as constructor arguments or through SetSource, or that are
	/// renamed. game_id is excluded because it is copied to match_id.
	/// </summary>
	private HashSet<string> exceptions = new HashSet<string>() {
		"amount",
		"amount_before_event",
		"event_category",
		"event_name",
		"event_type",
		"game_id",
		"item",
		"source_sink",
		"type"
	};

	public TransactionEventConverter() {
	}

	///<inheritdoc/>
	public override BaseEvent Convert(AnalogEvent analogEvent) {
		// match-related info
		var itemName = (string)analogEvent[ "item" ];
		// Replace changes every occurrence, so "game_end" becomes "match_end". event_name is
		// required.
		var eventName = ( (string)analogEvent[ "event_name" ] ).Replace( "game", "match" ); // change game to match
		var source = (string)analogEvent[ "source_sink" ];
		// type is required and must name a member of the chosen Type enum, with case ignored.
		var transactionType = (string)analogEvent[ "type" ];
		// amount must be boxed as a long. An int value fails the unboxing cast with
		// InvalidCastException.
		var amount = (long)analogEvent[ "amount" ];

		// Add uniquely identifying attributes if they're sent in the analogEvent
		if( analogEvent.ContainsKey( "game_id" ) ) {
			// The caller's event is changed in place. game_id itself stays out of event_info.data.
			analogEvent.Add( "match_id", (string)analogEvent[ "game_id" ] );
		}

		// In Jeopardy, source sinks are all unique events but in Analog source sinks are
		// defined and transaction item type is sent as a param. The AnalogEvent sent to
		// the client will look like:
		//   event_name: match_failure_buy, type: item, item: boost, ...
		// Which will convert to a BaseEvent that looks like:
		//   source_sink: match_failure, type: buy, item: boost, ...
		if( itemName == "soft_currency" || itemName == "hard_currency" ) {
			// Only these two item names give a CurrencyTransaction. Any other item, including
			// unknown names, becomes an ItemTransaction.
			var currencyTransactionType = GetTransactionType<CurrencyTransaction.Type>( transactionType );
			var baseCurrencyTransaction = new CurrencyTransaction( eventName, currencyTransactionType, amount, itemName );

			baseCurrencyTransaction.SetSource( source );

			AddAllEventData( baseCurrencyTransaction, analogEvent, exceptions );
			return baseCurrencyTransaction;
		} else {
			var itemTransactionType = GetTransactionType<ItemTransaction.Type>( transactionType );
			// amount_before_event is optional. When present, it must also be boxed as a long.
			var baseItemTransaction = analogEvent.ContainsKey( "amount_before_event" ) ?
				new ItemTransaction( eventName, itemName, itemTransactionType, amount, (long)analogEvent[ "amount_before_event" ] ) :
				new ItemTransaction( eventName, itemName, itemTransactionType, amount );

			baseItemTransaction.SetSource( source );

			AddAllEventData( baseItemTransaction, analogEvent, exceptions );
			return baseItemTransaction;
		}	
	}

	/// For the given transaction type string, return the proper enum.
	///
	/// @param transactionType transaction type.
	/// @return type transaction type enum
	private T GetTransactionType<T>( string transactionType ) {
		// The parse ignores case. A name that matches no member throws ArgumentException, and T
		// must be an enum type or Enum.Parse throws.
		return (T)Enum.Parse( typeof(T), transactionType, true );
	}
}
