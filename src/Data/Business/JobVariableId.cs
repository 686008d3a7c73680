/*
 * Identifiers for job template variables. Each member carries a Description for people and a
 * VariableName string; every VariableName starts with an underscore. The numeric id, the member
 * name and the VariableName are set apart from each other, so renaming one changes neither of the
 * others. Members are grouped by number: dealer fields 1 to 12, sales person fields 200 to 210,
 * and job and building fields from 501 to 518.
 */
using System.ComponentModel;
using ALTENOR.ComponentModel;

namespace ALTENOR.Data.Business
{
    public enum JobVariableId
    {
        /// <summary>
        /// Zero is the enum's default, so an id that is never set reads as Undefined, with
        /// VariableName "_Undefined".
        /// </summary>
        [Description("Undefined")][VariableName("_Undefined")]Undefined = 0,
        [Description("Dealer name")][VariableName("_DealerName")]DealerName = 1,
        [Description("Dealer address")][VariableName("_DealerAddress")]DealerAddress = 2,
        [Description("Dealer address line 1")][VariableName("_DealerAddressLine1")]DealerAddressLine1 = 3,
        [Description("Dealer address line 2")][VariableName("_DealerAddressLine2")]DealerAddressLine2 = 4,
        /// <summary>
        /// Combined city and zip field; DealerCity and DealerZipCode below give the parts one by
        /// one.
        /// </summary>
        [Description("Dealer city and zip code")][VariableName("_DealerCityZip")]DealerCityZip = 5,
        [Description("Dealer city")][VariableName("_DealerCity")]DealerCity = 6,
        [Description("Dealer zip code")][VariableName("_DealerZipCode")]DealerZipCode = 7,
        [Description("Dealer state")][VariableName("_DealerState")]DealerState = 8,
        [Description("Dealer main phone")][VariableName("_DealerMainPhone")]DealerMainPhone = 9,
        [Description("Dealer fax")][VariableName("_DealerFax")]DealerFax = 10,
        [Description("Dealer e-mail")][VariableName("_DealerEMail")]DealerEMail = 11,
        [Description("Dealer web site")][VariableName("_DealerWebSite")]DealerWebSite = 12,

        /// <summary>
        /// The VariableName here is "_SalesMan", not a string built from the member name. Read the
        /// attribute rather than deriving the string from SalesPersonFullName.
        /// </summary>
        [Description("Sales person full name")][VariableName("_SalesMan")]SalesPersonFullName = 200,
        [Description("Sales person address line 1")][VariableName("_SalesPersonAddressLine1")]SalesPersonAddressLine1 = 201,
        [Description("Sales person address line 2")][VariableName("_SalesPersonAddressLine2")]SalesPersonAddressLine2 = 202,
        [Description("Sales person city zip code")][VariableName("_SalesPersonCityZip")]SalesPersonCityZip = 203,
        [Description("Sales person city")][VariableName("_SalesPersonCity")]SalesPersonCity = 204,
        [Description("Sales person zip code")][VariableName("_SalesPersonZipCode")]SalesPersonZipCode = 205,
        [Description("Sales person state")][VariableName("_SalesPersonState")]SalesPersonState = 206,
        [Description("Sales person main phone")][VariableName("_SalesPersonMainPhone")]SalesPersonMainPhone = 207,
        [Description("Sales person fax")][VariableName("_SalesPersonFax")]SalesPersonFax = 208,
        [Description("Sales person e-mail")][VariableName("_SalesPersonEMail")]SalesPersonEMail = 209,
        [Description("Sales person office location")][VariableName("_SalesPersonOfficeLocation")]SalesPersonOfficeLocation = 210,
        /// <summary>
        /// The job and building group begins at 501, well above the sales person group, so either
        /// group can grow without clashing.
        /// </summary>
        [Description("Building code")][VariableName("_BuildingCode")]BuildingCode = 501,
        [Description("Wind exposure")][VariableName("_WindExposure")]WindExposure = 502,
        [Description("Wind speed")][VariableName("_WindSpeed")]WindSpeed = 503,
        [Description("Seismic coefficient")][VariableName("_SeismicCoefficient")]SeismicCoefficient = 504,
        [Description("Seismic zone")][VariableName("_SeismicZone")]SeismicZone = 505,
        [Description("Has foundation plans")][VariableName("_HasFoundationPlans")]HasFoundationPlans = 506,
        [Description("Company name")][VariableName("_CompanyName")]CompanyName = 507,
        /// <summary>
        /// Money totals run from 509 to 513, and shipping entries from 514 to 517.
        /// </summary>
        [Description("Sales tax total")][VariableName("_SalesTaxTotal")]SalesTaxTotal = 509,
        [Description("Extra items price")][VariableName("_ExtraItems")]ExtraItems = 510,
        [Description("Total cost")][VariableName("_TotalCost")]TotalCost = 511,
        [Description("Deposit")][VariableName("_Deposit")]Deposit = 512,
        [Description("Balance due")][VariableName("_BalanceDue")]BalanceDue = 513,
        [Description("Insulation ship statement")][VariableName("_InsulationShipStatement")]InsulationShipStatement = 514,
        [Description("Insulation shipping included")][VariableName("_InsulationShipIncluded")]InsulationShipIncluded = 515,
        [Description("Total building shipping price")][VariableName("_BuildingShipPrice")]BuildingShipPrice = 516,
        [Description("Total insulation shipping price")][VariableName("_InsulationShipPrice")]InsulationShipPrice = 517,
        /// <summary>
        /// Separate from SalesPersonOfficeLocation (210), which belongs to the sales person group;
        /// the two have different VariableName strings.
        /// </summary>
        [Description("Office location")][VariableName("_OfficeLocation")] OfficeLocation = 518
    }
}
