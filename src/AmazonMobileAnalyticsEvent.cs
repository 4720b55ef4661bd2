/*
 * Custom analytics event that collects attributes or metrics through chained EventData calls. On
 * Dispatch it attaches the given context data and hands itself to the AmazonMobileAnalytics
 * singleton.
 */
using System.Collections.Generic;
using System.Text;

using Amazon.MobileAnalytics.MobileAnalyticsManager;

using RaltaRa;

public class AmazonMobileAnalyticsEvent : CustomEvent
{
	private string eventType;

	public AmazonMobileAnalyticsEvent(string eventType) : base(eventType)
	{
		this.eventType = eventType;
	}

	public void Dispatch(Dictionary<string, object> contextDataOverrides)
	{
		this.AttachContextData(contextDataOverrides);

		if (Log.Enabled("Analytics")) {
			StringBuilder attributesStatement = new StringBuilder(" Attributes: ".Color("yellow"));
			foreach (KeyValuePair<string, string> pair in AllAttributes) {
				attributesStatement.Append(pair.Key + ": " + pair.Value + " | ");
			}

			attributesStatement = new StringBuilder(" Metrics: ".Color("yellow"));
			foreach (KeyValuePair<string, double> pair in AllMetrics) {
				attributesStatement.Append(pair.Key + ": " + pair.Value + " | ");
			}
		}

		// Recording goes through the singleton, which drops the event when analytics has not been
		// initialized.
		AmazonMobileAnalytics.Instance.RecordEvent(this);
	}

	public AmazonMobileAnalyticsEvent EventData(string key, object value)
	{
		// Returning this lets calls chain, as in new
		// AmazonMobileAnalyticsEvent(type).EventData(key, value).Dispatch(overrides).
		this.AddAttributeOrMetric(key, value);
		return this;
	}
}
