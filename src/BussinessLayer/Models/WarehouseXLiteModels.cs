using System;

namespace SelsaNor_ModelLayer
{
    /// <summary>An enterprise client of the Warehouse X Lite dashboard with the login of its first back-office user.</summary>
    public class WarehouseXLite_EnterpriseModel
    {
        public int EnterPriseClientID { get; set; }
        public string EnterPriseClientName { get; set; }
        public string EmailAddress { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }

    /// <summary>A back-office user of an enterprise client; NewPassword is the one a password change sets.</summary>
    public class WarehouseLite_UserModel
    {
        public int UserID { get; set; }
        public int EnterPriseClientID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string NewPassword { get; set; }
    }

    /// <summary>A licence of an enterprise client: its type, category, the inspections it covers and its dates.</summary>
    public class WarehouseXLite_LicenseManagement
    {
        public int LicenceID { get; set; }
        public int EnterPriseClientID { get; set; }
        public int LicenceTypeID { get; set; }
        public int LicenceCategoryID { get; set; }
        public int TotalVolume { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
    }

    /// <summary>The logo of an enterprise client (the image as Base64 text).</summary>
    public class WarehouseXLite_LogoManagement
    {
        public int EnterPriseClientID { get; set; }
        public string LogoName { get; set; }
        public string LogoImage { get; set; }
    }

    /// <summary>The volume an enterprise client has consumed: the inspections made by its users (ids comma-separated).</summary>
    public class WarehouseLite_VolumeConsume
    {
        public int EnterPriseClientID { get; set; }
        public string EnterPriseClientName { get; set; }
        public int TotalVolume { get; set; }
        public string UserIds { get; set; }
        public int VolumeConsumed { get; set; }
    }

    /// <summary>The volume-consumption report of one enterprise client, or of all when EnterPriseClientID is 0.</summary>
    public class WarehouseLite_EnterpriseReport
    {
        public int EnterPriseClientID { get; set; }
    }

    /// <summary>The values of the partial and full licence-consumption mails.</summary>
    public class WarehouseLite_VolumeConsume_EmailModel
    {
        public int EnterPriseClientID { get; set; }
        public string EnterPriseClientName { get; set; }
        public string EmailAddress { get; set; }
        public int TotalVolume { get; set; }
        public int VolumeConsumed { get; set; }
    }

    /// <summary>A firmware release of a subscriber product.</summary>
    public class WarehouseFirmwareInfoModel
    {
        public int FirmwareInfoID { get; set; }
        public int SubscriberProductID { get; set; }
        public string FirmwareName { get; set; }
        public string FirmwareVersion { get; set; }
        public string ReleaseNotes { get; set; }
    }

    /// <summary>The download path of a firmware release.</summary>
    public class FirmwarePathModel
    {
        public int FirmwarePathID { get; set; }
        public int FirmwareInfoID { get; set; }
        public int SubscriberProductID { get; set; }
        public string FirmwarePath { get; set; }
    }
}
