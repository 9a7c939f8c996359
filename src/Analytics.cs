/*
 * Plain data holders for analytics. One is for a game event, with category, action, label, an
 * optional numeric value, and death and gem counts kept as strings. The other is for an in-app
 * purchase, with transaction id, name, SKU, category, revenue, currency and quantity.
 */
namespace QuavaRa
{
    public class AnalyticsEvent
    {
        public string Category { get; set; }
        public string Action { get; set; }
        public string Label { get; set; }
        public long? Value { get; set; }
        public string Deaths { get; set; }
        public string TotalGems { get; set; }
        public string CollectedGems { get; set; }
    }

    public class AnalyticsInApp
    {
        public string TransactionId { get; set; }
        public string Name { get; set; }
        public string SKU { get; set; }
        public string Category { get; set; }
        public double Revenue { get; set; }
        public string Currency { get; set; }
        public int Quantity { get; set; }
    }
}
