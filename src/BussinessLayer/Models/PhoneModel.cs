using System;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace SelsaNor_ModelLayer
{
    /// <summary>A phone model of the catalogue (table PhoneModel, with its maker from DeviceVendor).</summary>
    public class PhoneModel
    {
        public int EnterprisePartnerID { get; set; }
        public int CacheManagerID { get; set; }
        public int DeviceModelID { get; set; }
        public int DeviceVendorID { get; set; }
        public string DeviceVendor { get; set; }
        public string DeviceModel { get; set; }
        public string DeviceModelFullName { get; set; }
        public string StandardisedFullName { get; set; }
        /// <summary>The capacity in MeasurementUnitType units; read from the catalogue's text ("64GB") by its leading number.</summary>
        [JsonConverter(typeof(LeadingNumberConverter))]
        public int StorageCapacity { get; set; }
        public int SKUID { get; set; }
        public string MeasurementUnitType { get; set; }
        public bool IsMcheckDeviceAvailable { get; set; }
        public bool IsValid { get; set; }
        public string ErrorMessage { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
    }

    /// <summary>Reads a number, or the leading number of a text such as "64GB" (0 when there is none); writes the number.</summary>
    public class LeadingNumberConverter : JsonConverter<int>
    {
        public override int ReadJson(JsonReader reader, Type objectType, int existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            return reader.Value == null ? 0 : int.TryParse(Regex.Match(Convert.ToString(reader.Value, System.Globalization.CultureInfo.InvariantCulture), @"^\s*\d+").Value, out int n) ? n : 0;
        }

        public override void WriteJson(JsonWriter writer, int value, JsonSerializer serializer)
        {
            writer.WriteValue(value);
        }
    }
}

namespace CellDe_ModelLayer
{
    public class PhoneModel : SelsaNor_ModelLayer.PhoneModel { }
}
