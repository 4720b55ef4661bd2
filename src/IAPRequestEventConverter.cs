using System;
using Velrilix.Library.Analog.Events;

/// <summary>
/// <c>IAPRequestEventConverter</c> is a class that knows how to convert
/// IAPRequest AnalogEvents into an Analog library format.
/// 
/// Example event:
///
///    var event = new AnalogEvent()
///        .EventData( "event_category", "transaction" )
///        .EventData( "event_type", "iap_request" )
///        .EventData( "velrilix_transaction_id", "Redacted_transaction_id" )
///        .EventData( "product_name", "Placeholder_product_name" )
///        .EventData( "product_id", "redacted_product_id" )
///        .EventData( "usd_price", 00.00 )
///        .EventData( "local_currency", "USD" )
///        .EventData( "local_price", 00.00 );
/// </summary>
public class IAPRequestEventConverter : EventConverter {

	public IAPRequestEventConverter() {
	}

	///<inheritdoc/>
	public override Velrilix.Library.Analog.Events.Base.BaseEvent Convert(AnalogEvent analogEvent) {
		var transactionId = (string)analogEvent[ "velrilix_transaction_id" ];
		var productName = (string)analogEvent[ "product_name" ];
		var productId = (string)analogEvent[ "product_id" ];
		// All six keys are required. Prices must be boxed doubles, so an int value such as 0 fails
		// the unboxing cast with InvalidCastException.
		var usdPrice = (double)analogEvent[ "usd_price" ];
		var localCurrency = (string)analogEvent[ "local_currency" ];
		var localPrice = (double)analogEvent[ "local_price" ];

		// Only these fields are sent, and any other keys in the event are dropped.
		var baseEvent = new IAPRequest( transactionId, productName, productId, usdPrice );
		baseEvent.SetLocalCurrency( localCurrency );
		baseEvent.SetLocalPrice( localPrice );

		return baseEvent;
	}
}
