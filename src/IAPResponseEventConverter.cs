using System;
using Velrilix.Library.Analog.Events;
using Velrilix.Library.Analog.Events.Base;

/// <summary>
///     <c>IAPResponseEventConverter</c> is a class that knows how to convert Jeopardy
///     IAPResponse AnalogEvents into an Analog library format.
///
///     Example event:
///
///     	var event = new AnalogEvent()
///     	    .EventData( "event_category", "transaction" )
///     	    .EventData( "event_type", "iap_purchase" )
///     	    .EventData( "status", "inapp-unknown" )
///     	    .EventData( "velrilix_transaction_id", "Redacted_transaction_id" )
///     	    .EventData( "product_name", "Placeholder_product_name" )
///     	    .EventData( "product_id", "redacted_product_id" )
///     	    .EventData( "usd_price", 00.00 )
///     	    .EventData( "local_currency", "USD" )
///     	    .EventData( "local_price", 00.00 );
///
///     Supported status:
///
///     	event_type = 'iap_purchase' --> SUCCESS
///     	event_type = 'iap_purchase_fail' --> FAIL
///
/// </summary>
public class IAPResponseEventConverter : EventConverter {

	public IAPResponseEventConverter() {
	}

	///<inheritdoc/>
	public override BaseEvent Convert(AnalogEvent analogEvent) {
		var transactionId = (string)analogEvent[ "velrilix_transaction_id" ];
		var productName = (string)analogEvent[ "product_name" ];
		var productId = (string)analogEvent[ "product_id" ];
		// Prices must be boxed doubles. An int value fails the unboxing cast with
		// InvalidCastException.
		var usdPrice = (double)analogEvent[ "usd_price" ];
		var localCurrency = (string)analogEvent[ "local_currency" ];
		var localPrice = (double)analogEvent[ "local_price" ];

		// The status key, not event_type, sets the response status. The difference between
		// "iap_purchase" and "iap_purchase_fail" is not read here.
		var status = (string)analogEvent[ "status" ];
		var iapResponseStatus = GetStatus( status );

		var baseEvent = new IAPResponse( transactionId, productName, productId, usdPrice, iapResponseStatus );
		baseEvent.SetLocalCurrency( localCurrency );
		baseEvent.SetLocalPrice( localPrice );

		return baseEvent;
	}

	/// Return the appropriate status type for the given status string
	private IAPResponse.Status GetStatus( string status ) {
		// The parse ignores case, so "success" matches SUCCESS. A value with no matching enum name
		// throws ArgumentException.
		return (IAPResponse.Status)Enum.Parse( typeof(IAPResponse.Status), status, true );
	}
}
