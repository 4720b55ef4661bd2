/*
 * Copies logging context data onto an AWS Mobile Analytics custom event, sending each value to an
 * attribute or a metric by its runtime type.
 */
using Amazon;
using Amazon.MobileAnalytics;
using Amazon.MobileAnalytics.MobileAnalyticsManager;
using System;
using System.Collections.Generic;

public static class AmazonCustomEventExtensions {
    const int ATTRIBUTE_MAX_LENGTH = 255;

    public static void AttachContextData(this CustomEvent evt, Dictionary<string, object> contextDataOverrides = null) {
        var context = JeopardyLoggerConfig.GetContextData(contextDataOverrides);

        foreach(var item in context) {
            AddAttributeOrMetric(evt, item.Key, item.Value);
        }
    }

    public static void AddAttributeOrMetric(this CustomEvent evt, string key, object value) {
        if (value == null) return;

        if (value is String || value is bool) {
            var attr = value.ToString();
            if (attr.Length > ATTRIBUTE_MAX_LENGTH) {
                attr = attr.Substring(0, ATTRIBUTE_MAX_LENGTH);
            }

            evt.AddAttribute(key, attr);
        }
        else {
            evt.AddMetric(key, Convert.ToDouble(value));
        }
    }
}
