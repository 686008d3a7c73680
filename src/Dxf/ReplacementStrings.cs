/*
 * Builds the map from placeholder names such as _JobCode to the display text that fills a purchase
 * order's document template. GetReplacementStrings gets a base map from
 * GetInitialReplacementStrings, which runs a fixed sequence of Add...ReplacementStrings helpers
 * over one shared dictionary, and then applies the supplier company's per-job overrides, naming
 * each one through GetVariableName. The helpers read the PurchaseOrderInfo's job, building,
 * pricing totals, drawing context and unit converters. Small Get...String formatters turn stored
 * metric values and decimals into display text. Entries are inserted with Dictionary.Add, so each
 * key may be produced only once per call, and a second helper writing the same name throws
 * ArgumentException. ValidateContractColors, GetSheetStatusString and the other public helpers can
 * also be called on their own.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ALTENOR.ComponentModel;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Presentation;
using WW.Cad.Model.Entities;
using Building = ALTENOR.Data.Building;
using Mezzanine = ALTENOR.Data.Mezzanine;

namespace ALTENOR.Dxf
{
    /// <summary>
    /// Holds no fields except constants. All working state is the dictionary passed from helper to
    /// helper.
    /// </summary>
    public class ReplacementStrings
    {
        /// <summary>
        /// This is the vertical tab character U+000B. It separates the per-building lines in the
        /// job-wide gutter and insulation summaries.
        /// </summary>
        private const string WordLineBreak = "\u000b";

        /// <summary>
        /// Turns metre insulation thicknesses into whole inches for key names and labels. For
        /// example, 0.1016 m times this factor is about 4.0, which rounds to 4.
        /// </summary>
        private const double InchesPerMeter = 39.370078740157474;
        /// <summary>
        /// Converts km/h to mph in GetSpeedString. Dividing 100 by it gives the km/h threshold of
        /// about 160.93 used for _WindNotFasterThan100MPH.
        /// </summary>
        private const double MilesPerKilometer = 0.621371192;
        /// <summary>
        /// Multiplier applied by GetLoadString to the stored kg/m² loads to give the printed load
        /// figure.
        /// </summary>
        private const double PoundsPerSqFootPerKgPerSqMeter = 0.20438668800000007;
        /// <summary>
        /// One tolerance shared by every MathUtil.AreApproxEqual call here. It covers eave heights,
        /// insulation thicknesses, bay elevations, parapet heights and bay widths.
        /// </summary>
        private const double ApproxTolerance = 1e-05;

        /// <summary>
        /// The base map from GetInitialReplacementStrings is patched with per-job overrides for the
        /// supplier company. An override replaces a computed value that has the same name, or adds
        /// a new key.
        /// </summary>
        public static Dictionary<string, string> GetReplacementStrings(PurchaseOrderInfo poInfo)
        {
            // This dictionary is created fresh on every call, so overrides never leak from one
            // purchase order into another.
            Dictionary<string, string> replacementStrings = GetInitialReplacementStrings(poInfo);

            JobCompanyInfo jobCompanyInfo;
            // Overrides apply only when the job has a JobCompanyInfo entry for the supplier
            // company. Otherwise the computed map is returned as it is.
            if (poInfo.Job.JobCompanyInfoCollection.TryGetValue(poInfo.SupplierCompany, out jobCompanyInfo))
            {
                foreach (JobVariableId jobVariableId in jobCompanyInfo.JobCompanyVarOverrides.Keys)
                {
                    string val = jobCompanyInfo.JobCompanyVarOverrides[jobVariableId];
                    // The JobVariableId is turned into the template name here, so an override
                    // lands on the same key the Add helpers used. A member without a
                    // VariableNameAttribute maps to an underscore plus its member name.
                    string varName = GetVariableName(jobVariableId);
                    // Indexer assignment is used here, unlike Add, so an existing key is
                    // overwritten rather than rejected. An empty name is skipped so that no blank
                    // key appears.
                    if (!String.IsNullOrEmpty(varName))
                        replacementStrings[varName] = val;
                }
            }

            return replacementStrings;
        }

        /// <summary>
        /// Resolves the placeholder name for an enum member. It uses the VariableNameAttribute's
        /// Name when one is present, otherwise an underscore plus the member name.
        /// </summary>
        public static string GetVariableName(Enum value)
        {
            Type type = value.GetType();
            string name = value.ToString();
            FieldInfo fi = type.GetField(name);
            // GetField returns null when ToString produces no declared member name, for example an
            // undefined numeric value. In that case the raw ToString text is returned without the
            // underscore prefix.
            if (fi == null)
                return name;
            // Only the first matching attribute is used. The inherit flag is false, so only
            // attributes declared on the field itself are seen.
            object[] attrs = fi.GetCustomAttributes(typeof (VariableNameAttribute), false);
            if (attrs.Length > 0)
            {
                VariableNameAttribute vna = (VariableNameAttribute) attrs[0];
                return vna.Name;
            }
            return "_" + name;
        }

        /// <summary>
        /// Runs the helpers in a fixed order over one dictionary. Because each helper uses Add,
        /// their key sets must not overlap. Where a value is read back from the dictionary, it is
        /// always a key the same helper stored earlier.
        /// </summary>
        private static Dictionary<string, string> GetInitialReplacementStrings(PurchaseOrderInfo poInfo)
        {
            Building building = poInfo.JobBuilding.Building;
            Dictionary<string, string> replacementStrings = new Dictionary<string, string>();
            AddDealerReplacementStrings(poInfo, replacementStrings);
            AddSalesPersonReplacementStrings(poInfo, replacementStrings);
            AddShipToReplacementStrings(poInfo, replacementStrings);
            AddJobReplacementStrings(poInfo, replacementStrings);
            AddCustomerReplacementStrings(poInfo, replacementStrings);
            AddJobPricingSummaryReplacementStrings(poInfo, replacementStrings);
            // The discount fraction becomes a price multiplier: a fraction of 0.1 gives 0.9, so a
            // 1,000 option price prints as 900. It is applied to the gutter, liner and roof-color
            // prices and to the job-wide gutter prices.
            double discountFactor = 1 - poInfo.TotalJobMarkupForCompany.DiscountFraction;
            // The double factor is cast to decimal so it can multiply the decimal price totals.
            AddBuildingReplacementStrings(poInfo, replacementStrings, (decimal) discountFactor);
            AddJobWideOptionReplacementStrings(poInfo, replacementStrings, (decimal) discountFactor);
            AddFixedReplacementStrings(replacementStrings);
            AddOrderInfoReplacementStrings(poInfo, replacementStrings);
            AddAccessoriesReplacementStrings(poInfo, replacementStrings);
            AddFastrackReplacementStrings(poInfo, replacementStrings);
            return replacementStrings;
        }

        /// <summary>
        /// _FastrackAccessories is added only for Fastrack jobs whose building carries Fastrack
        /// data; other jobs never get the key. Each count adds a phrase only when it is positive,
        /// singular for 1 and plural otherwise. For example, 2 openings and 1 walkdoor kit give
        /// "(2) Sidewall Opening Kits, (1) Walkdoor Kit". If every count is zero or less, the value
        /// is an empty string.
        /// </summary>
        private static void AddFastrackReplacementStrings(PurchaseOrderInfo poInfo, Dictionary<string, string> replacementStrings)
        {
            if (poInfo.Job.JobType == JobType.Fastrack && poInfo.JobBuilding.Building.BuildingFastrack != null)
            {
                // Collects one phrase per item type, in the fixed order: openings, walkdoor
                // frames, walkdoor kits, lean-tos.
                List<string> scl = new List<string>();
                int oc = poInfo.JobBuilding.Building.BuildingFastrack.SidewallOpenings;
                if (oc == 1)
                {
                    scl.Add(String.Format("({0}) Sidewall Opening Kit", oc));
                }
                else if (oc > 1)
                {
                    scl.Add(String.Format("({0}) Sidewall Opening Kits", oc));
                }
                // Walkdoor framed openings follow the same singular/plural rule. Their text says
                // the door itself comes from others.
                int wfc = poInfo.JobBuilding.Building.BuildingFastrack.WalkdoorFrame;
                if (wfc == 1)
                {
                    scl.Add(String.Format("({0}) Walkdoor Framed Opening (walkdoor by others)", wfc));
                }
                else if (wfc > 1)
                {
                    scl.Add(String.Format("({0}) Walkdoor Framed Openings (walkdoor by others)", wfc));
                }
                int wkc = poInfo.JobBuilding.Building.BuildingFastrack.WalkdoorKit;
                if (wkc == 1)
                {
                    scl.Add(String.Format("({0}) Walkdoor Kit", wkc));
                }
                else if (wkc > 1)
                {
                    scl.Add(String.Format("({0}) Walkdoor Kits", wkc));                    
                }
                // Lean-to counts use the same rule; the plural adds "s" after the hyphenated word.
                int lc = poInfo.JobBuilding.Building.BuildingFastrack.Leanto;
                if (lc == 1)
                {
                    scl.Add(String.Format("({0}) Lean-to", lc));
                }
                else if (lc > 1)
                {
                    scl.Add(String.Format("({0}) Lean-tos", lc));
                }
                // Phrases are joined with a comma and a space. A single phrase has no separator,
                // and an empty list gives an empty string.
                replacementStrings.Add("_FastrackAccessories", String.Join(", ", scl.ToArray()));
            }
        }

        /// <summary>
        /// Dealer keys come from the supplier company's default sales person. With no default sales
        /// person, no address, phone, fax or e-mail keys are added. With a sales person but no
        /// address, only the address-derived keys are missing. _DealerName and _DealerWebSite are
        /// always present.
        /// </summary>
        private static void AddDealerReplacementStrings(PurchaseOrderInfo poInfo,
                                                        Dictionary<string, string> replacementStrings)
        {
            replacementStrings.Add("_DealerName", poInfo.SupplierCompany.Name);
            if (poInfo.SupplierCompany.DefaultSalesPerson != null)
            {
                if (poInfo.SupplierCompany.DefaultSalesPerson.Address != null)
                {
                    // _DealerAddress and _DealerAddressLine1 hold the same line, so templates may
                    // use either name.
                    replacementStrings.Add("_DealerAddress",
                                           poInfo.SupplierCompany.DefaultSalesPerson.Address.AddressLine1);
                    replacementStrings.Add("_DealerAddressLine1",
                                           poInfo.SupplierCompany.DefaultSalesPerson.Address.AddressLine1);
                    replacementStrings.Add("_DealerAddressLine2",
                                           poInfo.SupplierCompany.DefaultSalesPerson.Address.AddressLine2);
                    // Passing an empty prefix makes GetCityStateZip return only city, state and
                    // ZIP. With city C, state S and ZIP Z this is "C, S Z".
                    replacementStrings.Add("_DealerCityZip",
                                           GetCityStateZip(poInfo.SupplierCompany.DefaultSalesPerson.Address, String.Empty));
                    replacementStrings.Add("_DealerCity", poInfo.SupplierCompany.DefaultSalesPerson.Address.City);
                    replacementStrings.Add("_DealerZipCode", poInfo.SupplierCompany.DefaultSalesPerson.Address.ZipCode);
                    replacementStrings.Add("_DealerState", poInfo.SupplierCompany.DefaultSalesPerson.Address.State);
                }
                replacementStrings.Add("_DealerMainPhone", poInfo.SupplierCompany.DefaultSalesPerson.Phone);
                replacementStrings.Add("_DealerFax", poInfo.SupplierCompany.DefaultSalesPerson.Fax);
                replacementStrings.Add("_DealerEMail", poInfo.SupplierCompany.DefaultSalesPerson.Email);
                // _OfficeLocation repeats the city. It needs its own null check because it sits
                // outside the address block above.
                if(poInfo.SupplierCompany.DefaultSalesPerson.Address != null)
                    replacementStrings.Add("_OfficeLocation", poInfo.SupplierCompany.DefaultSalesPerson.Address.City);
            }

            // _DealerWebSite is added in both branches so the key always exists. It is empty when
            // the supplier has no occasional data.
            if (poInfo.SupplierCompanyOccassionalData != null)
            {
                replacementStrings.Add("_DealerWebSite", poInfo.SupplierCompanyOccassionalData.WebSite);
            }
            else
            {
                replacementStrings.Add("_DealerWebSite", string.Empty);
            }
        }

        /// <summary>
        /// Contact keys for the job's own sales person. They are absent when the job has no sales
        /// person, and the address keys also need a non-null address.
        /// </summary>
        private static void AddSalesPersonReplacementStrings(PurchaseOrderInfo poInfo,
                                                             Dictionary<string, string> replacementStrings)
        {
            if (poInfo.Job.SalesPerson != null)
            {
                
                // Phone, fax and e-mail are copied as stored. They may be null, since no check is
                // made on them.
                replacementStrings.Add("_SalesPersonMainPhone", poInfo.Job.SalesPerson.Phone);
                replacementStrings.Add("_SalesPersonFax", poInfo.Job.SalesPerson.Fax);
                replacementStrings.Add("_SalesPersonEMail", poInfo.Job.SalesPerson.Email);
                if (poInfo.Job.SalesPerson.Address != null)
                {
                    replacementStrings.Add("_SalesPersonAddressLine1", poInfo.Job.SalesPerson.Address.AddressLine1);
                    replacementStrings.Add("_SalesPersonAddressLine2", poInfo.Job.SalesPerson.Address.AddressLine2);
                    replacementStrings.Add("_SalesPersonCityZip", GetCityStateZip(poInfo.Job.SalesPerson.Address, string.Empty));
                    replacementStrings.Add("_SalesPersonCity", poInfo.Job.SalesPerson.Address.City);
                    replacementStrings.Add("_SalesPersonZipCode", poInfo.Job.SalesPerson.Address.ZipCode);
                    replacementStrings.Add("_SalesPersonState", poInfo.Job.SalesPerson.Address.State);
                    //add sales person office location
                    replacementStrings.Add("_SalesPersonOfficeLocation", poInfo.Job.SalesPerson.Address.City);
                }
            }

            // _SalesMan is always present. It holds the full name for a non-parent purchase order
            // that has a sales person, and "N.A." for parent orders or when no sales person is
            // assigned.
            if (!poInfo.IsParentPurchaseOrder && poInfo.Job.SalesPerson != null)
            {
                replacementStrings.Add("_SalesMan", StringUtil.GetFullName(poInfo.Job.SalesPerson.FirstName,
                                                                           poInfo.Job.SalesPerson.LastName));
            }
            else
            {
                replacementStrings.Add("_SalesMan", "N.A.");
            }
        }
        /// <summary>
        /// Ship-to keys combine the delivery address name from JobData with the site person's
        /// address. JobData, SitePerson and its Address are dereferenced directly, so all three
        /// must be set.
        /// </summary>
        private static void AddShipToReplacementStrings(PurchaseOrderInfo poInfo,
                                                        Dictionary<string, string> replacementStrings)
        {
            replacementStrings.Add("_ShipToName", poInfo.Job.JobData.DeliveryAddressName);
            replacementStrings.Add("_ShipToAddress", poInfo.Job.SitePerson.Address.AddressLine1);
            replacementStrings.Add("_ShipToAddressLine1", poInfo.Job.SitePerson.Address.AddressLine1);
            replacementStrings.Add("_ShipToAddressLine2", poInfo.Job.SitePerson.Address.AddressLine2);
            replacementStrings.Add("_ShipToCity", poInfo.Job.SitePerson.Address.City);
            replacementStrings.Add("_ShipToCounty", poInfo.Job.SitePerson.Address.County);
            replacementStrings.Add("_ShipToState", poInfo.Job.SitePerson.Address.State);
            replacementStrings.Add("_ShipToZip", poInfo.Job.SitePerson.Address.ZipCode);
            replacementStrings.Add("_ShipToStreetCityZip", GetStreetCityZip(poInfo.Job.SitePerson.Address));
            replacementStrings.Add("_ShipToInfo",
                                   StringUtil.GetAddress(poInfo.Job.SitePerson.Address));
            replacementStrings.Add("_ShipToInfoSingleLine",
                                   StringUtil.GetAddress(poInfo.Job.SitePerson.Address, true));
            
        }

        /// <summary>
        /// Job header keys: job number, revision, current date and time, order-by date, project,
        /// design criteria, foundation-plan flags and notes.
        /// </summary>
        private static void AddJobReplacementStrings(PurchaseOrderInfo poInfo,
                                                     Dictionary<string, string> replacementStrings)
        {
            // The job number is stored under _JobCode, not under a name containing "Number".
            replacementStrings.Add("_JobCode", poInfo.Job.JobNumber);
            
            // _JobRevision is shown one higher than the stored value, while _JobRevisionX is the
            // stored value. A stored revision of 0 prints as "1" and "0".
            int revision = poInfo.Job.Revision + 1;
            replacementStrings.Add("_JobRevision", revision.ToString());
            replacementStrings.Add("_JobRevisionX", poInfo.Job.Revision.ToString());
            // The current time is taken in UTC, converted to the local zone and formatted with the
            // current culture's short patterns. OrderBy and CreateDate go through the same local
            // conversion.
            replacementStrings.Add("_DateNow", DateTime.UtcNow.ToLocalTime().ToShortDateString());
            replacementStrings.Add("_TimeNow", DateTime.UtcNow.ToLocalTime().ToShortTimeString());
            replacementStrings.Add("_OrderByDate",
                                   poInfo.Job.OrderBy.ToLocalTime().ToShortDateString());
            // EffectiveProjectName is used rather than a raw name field. Its fallback rules are
            // not applied here.
            replacementStrings.Add("_Project", poInfo.Job.EffectiveProjectName);
            // Enum-valued criteria are printed through StringUtil.GetEnumDescription rather than
            // their member names.
            replacementStrings.Add("_BuildingCode",
                                   StringUtil.GetEnumDescription(poInfo.Job.BuildingCode));
            replacementStrings.Add("_WindExposure",
                                   StringUtil.GetEnumDescription(poInfo.Job.WindExposure));
            // Wind speed is stored in km/h and printed in mph with no decimals. For example, 160
            // km/h gives 99.4, shown as "99".
            replacementStrings.Add("_WindSpeed", GetSpeedString(poInfo.Job.WindSpeed));
            // The seismic coefficient is formatted with en-US culture, so the decimal separator is
            // a point whatever the current culture is.
            replacementStrings.Add("_SeismicCoefficient",
                                   poInfo.Job.SeismicCoefficient.ToString(StringUtil.CultureInfoEnUs));
            replacementStrings.Add("_SeismicZone",
                                   StringUtil.GetEnumDescription(poInfo.Job.SeismicZone));
            replacementStrings.Add("_HasFoundationPlans",
                                   StringUtil.GetYesNoTitleCaseString(poInfo.Job.IncludeFoundationPlans));
            // Three variants of one flag serve different template wordings. The first is blank
            // when plans are excluded, the second says "Not Included", and the third is a
            // leading-space uppercase suffix that disappears when plans are excluded.
            replacementStrings.Add("_HasFoundationPlansIncluded",
                                   poInfo.Job.IncludeFoundationPlans ? "Included" : string.Empty);
            replacementStrings.Add("_HasFoundationPlansIncludedNot",
                                   poInfo.Job.IncludeFoundationPlans ? "Included" : "Not Included");
            replacementStrings.Add("_HasFoundationPlansWith",
                                   poInfo.Job.IncludeFoundationPlans ? " WITH FOUNDATION PLANS" : string.Empty);
            replacementStrings.Add("_JobDate", poInfo.Job.CreateDate.ToLocalTime().ToShortDateString());
            // Customer notes and admin notes go to separate keys. Templates choose which one to
            // show.
            replacementStrings.Add("_SpecialNotes", poInfo.Job.NotesToCustomer);
            replacementStrings.Add("_InternalNotes", poInfo.Job.NotesToAdmin);
        }

        /// <summary>
        /// Customer keys read Customer and its Address without null checks, so the job must carry
        /// both.
        /// </summary>
        private static void AddCustomerReplacementStrings(PurchaseOrderInfo poInfo,
                                                          Dictionary<string, string> replacementStrings)
        {
            Customer customer = poInfo.Job.Customer;
            replacementStrings.Add("_CustomerFullName",
                                   StringUtil.GetFullName(customer.FirstName, customer.LastName));
            replacementStrings.Add("_CustomerMainPhone",
                                   customer.Phone);
            // _CustomerMainPhone and _CustomerPhone hold the same number under two names.
            replacementStrings.Add("_CustomerPhone", customer.Phone);
            replacementStrings.Add("_CustomerPhoneWork", customer.PhoneWork);
            replacementStrings.Add("_CustomerCellPhone", customer.MobilePhone);
            replacementStrings.Add("_CustomerFax", customer.Fax);
            replacementStrings.Add("_CustomerEMail", customer.Email);
            // The company name is stored under _CompanyName, without a Customer prefix.
            // _CustomerInfo reads it back by that key below.
            replacementStrings.Add("_CompanyName", customer.CompanyName);
            replacementStrings.Add("_CustomerAddress",
                                   customer.Address.AddressLine1);
            replacementStrings.Add("_CustomerAddressLine1",
                                   customer.Address.AddressLine1);
            replacementStrings.Add("_CustomerAddressLine2",
                                   customer.Address.AddressLine2);
            replacementStrings.Add("_CustomerCity", customer.Address.City);
            replacementStrings.Add("_CustomerZip", customer.Address.ZipCode);
            replacementStrings.Add("_CustomerCounty", customer.Address.County);
            replacementStrings.Add("_CustomerState", customer.Address.State);

            // _CustomerInfo reads back the name, company, phone, cell phone and e-mail entries
            // stored just above, so those Add calls must come first. The address part is built
            // fresh from GetAddress.
            var contactInfo = new List<string>();
            StringUtil.ListAdd(contactInfo, replacementStrings["_CustomerFullName"]);
            StringUtil.ListAdd(contactInfo, replacementStrings["_CompanyName"]);
            StringUtil.ListAdd(contactInfo, StringUtil.GetAddress(customer.Address));
            StringUtil.ListAdd(contactInfo, replacementStrings["_CustomerPhone"]);
            StringUtil.ListAdd(contactInfo, replacementStrings["_CustomerCellPhone"]);
            StringUtil.ListAdd(contactInfo, replacementStrings["_CustomerEMail"]);
            replacementStrings.Add("_CustomerInfo", StringUtil.Join(contactInfo));

            // The customer address is given in multi-line and single-line form, using the same two
            // GetAddress forms as the ship-to keys.
            replacementStrings.Add("_MailingAddress", StringUtil.GetAddress(customer.Address));
            replacementStrings.Add("_MailingAddressSingleLine",
                                   StringUtil.GetAddress(customer.Address,
                                                         true));
            
        }

        /// <summary>
        /// The price summary depends on the job type. Fastrack jobs take every figure from the
        /// Fastrack quote; other jobs use the supplier company's totals. The key sets differ: only
        /// non-Fastrack jobs get _ErectionCost, _TotalCostWithErection and _ExtraItems, and only
        /// Fastrack jobs get _BuildingPlusTax, _Gutter, _BuildingShipping and _InsulationTotalCost.
        /// </summary>
        private static void AddJobPricingSummaryReplacementStrings(PurchaseOrderInfo poInfo,
                                                                   Dictionary<string, string> replacementStrings)
        {
            // Both branches add _BuildingCost, _SalesTaxTotal, _TotalCost, _Deposit, _BalanceDue
            // and _AccessoriesCost, so these keys exist for every job type.
            if (poInfo.Job.JobType == JobType.Fastrack)
            {
                replacementStrings.Add("_BuildingPlusTax", GetPriceString(poInfo.Job.JobQuote.JobFastrackQuote.BuildingPlusTax));
                // Optional Fastrack items show "N/A" when their price is zero or negative, rather
                // than a zero price.
                replacementStrings.Add("_Gutter", poInfo.Job.JobQuote.JobFastrackQuote.Gutter > 0 ? GetPriceString(poInfo.Job.JobQuote.JobFastrackQuote.Gutter) : @"N/A");
                replacementStrings.Add("_AccessoriesCost", poInfo.Job.JobQuote.JobFastrackQuote.Accessories > 0 ? GetPriceString(poInfo.Job.JobQuote.JobFastrackQuote.Accessories) : "N/A");
                replacementStrings.Add("_BuildingShipping", GetPriceString(poInfo.Job.JobQuote.JobFastrackQuote.BuildingShipping));
                replacementStrings.Add("_InsulationTotalCost", poInfo.Job.JobQuote.JobFastrackQuote.InsulationTotalCost > 0 ? GetPriceString(poInfo.Job.JobQuote.JobFastrackQuote.InsulationTotalCost) : "N/A");
                // For Fastrack jobs, _BuildingCost and _TotalCost both show the quote total, and
                // sales tax is always reported as not included.
                replacementStrings.Add("_BuildingCost", GetPriceString(poInfo.Job.JobQuote.JobFastrackQuote.Total));
                replacementStrings.Add("_SalesTaxTotal", "Not Included");
                replacementStrings.Add("_TotalCost", GetPriceString(poInfo.Job.JobQuote.JobFastrackQuote.Total));
                // Deposit and balance due are taken from the quote as stored; they are not
                // computed here.
                replacementStrings.Add("_Deposit", GetPriceString(poInfo.Job.JobQuote.JobFastrackQuote.Deposit));
                replacementStrings.Add("_BalanceDue", GetPriceString(poInfo.Job.JobQuote.JobFastrackQuote.BalanceDue));
            }
            else
            {
                // Erection cost is not part of _BuildingCost or _TotalCost; it is added only into
                // _TotalCostWithErection. For example, a 50,000 total plus 8,000 erection gives
                // 58,000.
                replacementStrings.Add("_ErectionCost", GetPriceString(poInfo.TotalBuildingOptionPricesForCompany.ErectionCost));
                
                replacementStrings.Add("_TotalCostWithErection", GetPriceString(poInfo.TotalJobPricesForCompany.TotalWithDiscountAndShipping +
                                                                             poInfo.TotalBuildingOptionPricesForCompany.ErectionCost));
                // _BuildingCost and _TotalCost show the same figure: the total with discount and
                // shipping.
                replacementStrings.Add("_BuildingCost",
                                   GetPriceString(
                                       poInfo.TotalJobPricesForCompany.TotalWithDiscountAndShipping));
                // Only the sign of the tax matters. Zero or less prints "Not Included"; any
                // positive tax prints a fixed note instead of the amount.
                replacementStrings.Add("_SalesTaxTotal",
                                       poInfo.TotalJobPricesForCompany.Tax <= 0
                                           ? "Not Included"
                                           : "Taxes calculated on material price at shipment");
                replacementStrings.Add("_ExtraItems",
                                       GetPriceString(poInfo.TotalJobPricesForCompany.ExtraItems));
                replacementStrings.Add("_TotalCost",
                                       GetPriceString(
                                           poInfo.TotalJobPricesForCompany.TotalWithDiscountAndShipping));
                replacementStrings.Add("_Deposit",
                                       GetPriceString(poInfo.TotalJobPricesForCompany.Deposit));
                // Balance due is computed here rather than read from the totals. For example,
                // 10,000 with a 2,500 deposit gives 7,500.
                decimal balanceDue = poInfo.TotalJobPricesForCompany.TotalWithDiscountAndShipping - poInfo.TotalJobPricesForCompany.Deposit;
                replacementStrings.Add("_BalanceDue",
                                       GetPriceString(balanceDue));
                replacementStrings.Add("_AccessoriesCost",
                                       GetPriceString(poInfo.TotalJobPricesForCompany.Accessories));
            }
        }

        /// <summary>
        /// Building-level keys. The sub-helpers run first, each adding its own group of keys. The
        /// rest of the method adds dimensions, loads, openings, options, panels, colors and frame
        /// finishes, and reads back some keys it stored earlier.
        /// </summary>
        private static void AddBuildingReplacementStrings(PurchaseOrderInfo poInfo,
                                                          Dictionary<string, string> replacementStrings,
                                                          decimal discountFactor)
        {
            // Every building key in this method reads from the purchase order's own JobBuilding,
            // not from other buildings of the job.
            Building building = poInfo.JobBuilding.Building;
            AddWallAndRoofConditionsReplacementStrings(poInfo, replacementStrings);
            AddRoofAndWallInsulationReplacementStrings(poInfo, replacementStrings, discountFactor);
            AddCraneReplacementStrings(poInfo, replacementStrings);
            AddPartitionWallsReplacementStrings(poInfo, replacementStrings);
            AddMezzaninesReplacementStrings(poInfo, replacementStrings);
            AddCanopiesReplacementStrings(poInfo, replacementStrings);
            AddParapetsReplacementStrings(poInfo, replacementStrings);

            // _Weight is empty when no building materials have been computed. Otherwise the total
            // weight in kilograms goes through the weight unit converter.
            if(poInfo.JobBuilding.BuildingMaterials != null)
                replacementStrings.Add("_Weight", GetWeightString(poInfo.JobBuilding.BuildingMaterials.TotalWeight, poInfo.UnitConverterProvider));
            else
                replacementStrings.Add("_Weight", string.Empty);

            // The summary strings come from BuildingUtil with the same unit converter as every
            // other length here.
            replacementStrings.Add("_BuildingSummary", BuildingUtil.GetBuildingSummary(building, poInfo.UnitConverterProvider));
            replacementStrings.Add("_BuildingSizeShort", BuildingUtil.GetBuildingSummaryShort(building, poInfo.UnitConverterProvider));
            replacementStrings.Add("_BuildingType",
                                   StringUtil.GetEnumDescription(building.BuildingType));
            // The frame type depends only on interior columns: any interior column gives
            // "Modular", none gives "Clear span".
            replacementStrings.Add("_FrameType",
                                   building.HasInteriorColumns() ? "Modular" : "Clear span");
            // Only cold-form rafters count as "Cold Form"; every other BeamType is reported as hot
            // rolled or built-up.
            replacementStrings.Add("_FrameMaterial",
                                   building.RoofRafterType == BeamType.ColdForm
                                       ? "Cold Form"
                                       : "Hot Rolled/Built-up");
            replacementStrings.Add("_FrameProfile",
                                   StringUtil.GetEnumDescription(building.FrameProfile));
            // Loads are stored in kg/m² and printed through GetLoadString with one decimal. For
            // example, 100 kg/m² gives 20.4.
            replacementStrings.Add("_DeadLoad", GetLoadString(building.DeadLoad));
            replacementStrings.Add("_LiveLoad", GetLoadString(building.LiveLoad));
            replacementStrings.Add("_SnowLoad", GetLoadString(building.GroundSnowLoad));
            // The case-study note appears only when the snow load is flagged as a case-study
            // estimate; otherwise the key is empty.
            replacementStrings.Add("_SnowCaseStudy", building.SnowLoadIsCaseStudyEstimate ? "Case study area - verify snow load locally." : String.Empty);
            replacementStrings.Add("_CollateralLoad", GetLoadString(building.CollateralLoad));
            replacementStrings.Add("_Width", GetLengthString(building.Width, poInfo.UnitConverterProvider));
            replacementStrings.Add("_Length", GetLengthString(building.Length, poInfo.UnitConverterProvider));
            // The area is width times length in square metres before conversion, so a 20 m by 30 m
            // building passes 600 m² to the area converter.
            replacementStrings.Add("_SqFt", GetAreaString(building.Width * building.Length, poInfo.UnitConverterProvider));

            // The reported pitch is the back roof slope only, expressed as rise per 12 units of
            // run.
            replacementStrings.Add("_Pitch", GetSlopeString(building.BackRoofSlope));
            replacementStrings.Add("_BackEaveHeight",
                                 GetLengthString(building.BackWall.EaveHeight, poInfo.UnitConverterProvider));
            replacementStrings.Add("_FrontEaveHeight",
                                 GetLengthString(building.FrontWall.EaveHeight, poInfo.UnitConverterProvider));
            // Eave heights within the tolerance collapse to one value. Otherwise the key shows
            // "front / back", reusing the converted strings stored just above.
            if (WW.Math.MathUtil.AreApproxEqual(building.BackWall.EaveHeight,
                                           building.FrontWall.EaveHeight, ApproxTolerance))
            {
                replacementStrings.Add("_EaveHeight", replacementStrings["_FrontEaveHeight"]);
            }
            else
            {
                replacementStrings.Add("_EaveHeight",
                                       replacementStrings["_FrontEaveHeight"] + " / " +
                                       replacementStrings["_BackEaveHeight"]);
            }
            // End-wall gable extensions are single lengths. Side-wall eave extensions can vary by
            // bay and go through GetEaveExtensionsDescription.
            replacementStrings.Add("_LewExtension",
                                   GetLengthString(building.LeftWall.GableExtension, poInfo.UnitConverterProvider));
            replacementStrings.Add("_RewExtension",
                                   GetLengthString(building.RightWall.GableExtension,
                                                   poInfo.UnitConverterProvider));
            // Front and back walls are passed as SideWall, whose per-bay eave extensions are
            // grouped into runs.
            replacementStrings.Add("_FswExtension",
                                   GetEaveExtensionsDescription(building.FrontWall, poInfo.UnitConverterProvider));
            replacementStrings.Add("_BswExtension",
                                   GetEaveExtensionsDescription(building.BackWall, poInfo.UnitConverterProvider));
            // Partial-height keys list open and partly open bay ranges for each wall; the text is
            // empty when every bay is fully sheeted.
            replacementStrings.Add("_LewPartialHeight",
                                   GetBayElevationsString(building.LeftWall, poInfo.UnitConverterProvider));
            replacementStrings.Add("_RewPartialHeight",
                                   GetBayElevationsString(building.RightWall, poInfo.UnitConverterProvider));
            replacementStrings.Add("_FswPartialHeight",
                                   GetBayElevationsString(building.FrontWall, poInfo.UnitConverterProvider));
            replacementStrings.Add("_BswPartialHeight",
                                   GetBayElevationsString(building.BackWall, poInfo.UnitConverterProvider));
            // Inset is reported as Yes when that end has at least one inset bay.
            replacementStrings.Add("_LewInset",
                                   StringUtil.GetYesNoTitleCaseString(building.NrOfLeftInsetBays > 0));
            replacementStrings.Add("_RewInset",
                                   StringUtil.GetYesNoTitleCaseString(building.NrOfRightInsetBays > 0));
            // Cold-form rafters give "TBD" for bay spacing. Otherwise roof bays are grouped by
            // width into drawing dimension text.
            replacementStrings.Add("_SideWallBaySpacings",
                                   building.RoofRafterType == BeamType.ColdForm
                                       ? "TBD"
                                       : GetSideWallBaySpacingDescription(building, poInfo.DrawingInfoContext));
            // Opening descriptions use the drawing context's dimension style, so their units
            // follow the drawing rather than the unit converter.
            replacementStrings.Add("_LewFramedOpenings",
                                   GetFramedOpeningsDescription(building.LeftWall, poInfo.DrawingInfoContext));
            replacementStrings.Add("_RewFramedOpenings",
                                   GetFramedOpeningsDescription(building.RightWall, poInfo.DrawingInfoContext));
            replacementStrings.Add("_FswFramedOpenings",
                                   GetFramedOpeningsDescription(building.FrontWall, poInfo.DrawingInfoContext));
            replacementStrings.Add("_BswFramedOpenings",
                                   GetFramedOpeningsDescription(building.BackWall, poInfo.DrawingInfoContext));
            // The sheet notch flag is printed in the same Yes/No title-case style as the other
            // flags.
            replacementStrings.Add("_HasSheetNotch", StringUtil.GetYesNoTitleCaseString(building.HasSheetNotch));

            // Canopy summaries use the same drawing dimension style as the opening descriptions.
            replacementStrings.Add("_LewCanopies", GetCanopiesString(building.LeftWall, poInfo.DrawingInfoContext));
            replacementStrings.Add("_RewCanopies", GetCanopiesString(building.RightWall, poInfo.DrawingInfoContext));
            replacementStrings.Add("_FswCanopies", GetCanopiesString(building.FrontWall, poInfo.DrawingInfoContext));
            replacementStrings.Add("_BswCanopies", GetCanopiesString(building.BackWall, poInfo.DrawingInfoContext));

            // Gutter, liner and roof-color option prices are multiplied by the discount factor.
            replacementStrings.Add("_GutterPrice",
                                   GetPriceString(
                                       poInfo.TotalBuildingOptionPricesForCompany.GuttersAndDownspouts*
                                       discountFactor));
            // All gutter and downspout variants depend only on HasGutters. The key's spelling
            // selects the capitalization and whether the false case is blank, "Not Included" or
            // "Optional".
            replacementStrings.Add("_GutterIncluded",
                                   building.HasGutters ? "Included" : string.Empty);
            replacementStrings.Add("_Gutterincluded",
                                   building.HasGutters ? "included" : string.Empty);
            replacementStrings.Add("_GutterIncludedNot",
                                   building.HasGutters ? "Included" : "Not Included");
            replacementStrings.Add("_Gutterincludednot",
                                   building.HasGutters ? "included" : "not included");
            replacementStrings.Add("_GutterYN",
                                   StringUtil.GetYesNoTitleCaseString(building.HasGutters));
            replacementStrings.Add("_GutterIncludedOptional",
                                   building.HasGutters ? "Included" : "Optional");
            replacementStrings.Add("_DownspoutsIncluded",
                                   building.HasGutters ? "Included" : string.Empty);
            replacementStrings.Add("_Downspoutsincluded",
                                   building.HasGutters ? "included" : string.Empty);
            replacementStrings.Add("_DownspoutsIncludedNot",
                                   building.HasGutters ? "Included" : "Not Included");
            replacementStrings.Add("_Downspoutsincludednot",
                                   building.HasGutters ? "included" : "not included");
            replacementStrings.Add("_DownspoutsYN",
                                   StringUtil.GetYesNoTitleCaseString(building.HasGutters));
            replacementStrings.Add("_DownspoutsIncludedOptional",
                                   building.HasGutters ? "Included" : "Optional");
            // The full and eight-foot liner prices are both always shown. The matching Included
            // key is set only for the liner type the building has.
            replacementStrings.Add("_FullWallLinerPrice", GetPriceString(poInfo.TotalBuildingOptionPricesForCompany.FullWallLiner * discountFactor));
            replacementStrings.Add("_8FootWallLinerPrice", GetPriceString(poInfo.TotalBuildingOptionPricesForCompany.EightFootWallLiner * discountFactor));
            replacementStrings.Add("_FullWallLinerIncluded", building.WallLinerType == WallLinerType.Full ? "Included" : string.Empty);
            replacementStrings.Add("_8FootWallLinerIncluded", building.WallLinerType == WallLinerType.EightFoot ? "Included" : string.Empty);
            replacementStrings.Add("_RoofLinerPrice", GetPriceString(poInfo.TotalBuildingOptionPricesForCompany.RoofLiner * discountFactor));
            replacementStrings.Add("_RoofLinerIncluded", building.RoofLinerType == RoofLinerType.Full ? "Included" : string.Empty);
            replacementStrings.Add("_RoofColorPrice", GetPriceString(poInfo.TotalBuildingOptionPricesForCompany.RoofColor * discountFactor));
            replacementStrings.Add("_SoffitIncluded", building.HasSoffit ? "Included" : "Not Included");
            // Gauges are printed with the default ToString of their stored values.
            replacementStrings.Add("_RoofGauge", building.RoofPanelGauge.ToString());
            replacementStrings.Add("_WallGauge", building.WallPanelGauge.ToString());

            // Only SSR24 roof panels print as "SSR"; every other roof panel type prints as "PBR".
            // Wall panel type and trim gauge are fixed strings.
            if (building.RoofPanelType == RoofPanelType.SSR24)
            {
                replacementStrings.Add("_RoofPanelType", "SSR");
            }
            else
            {
                replacementStrings.Add("_RoofPanelType", "PBR");
            }
            replacementStrings.Add("_WallPanelType", "PBR");
            replacementStrings.Add("_TrimGauge", "26");

            // With base trim present, _BaseTrim is Yes-style text and _BaseTrimIncluded copies it.
            // Without base trim, _BaseTrim is "None" and the included and label keys are blank, so
            // the template line collapses.
            if (building.BaseTrim.Present)
            {
                replacementStrings.Add("_BaseTrim", StringUtil.GetYesNoTitleCaseString(building.BaseTrim.Present));
                replacementStrings.Add("_BaseTrimIncluded", replacementStrings["_BaseTrim"]);
                replacementStrings.Add("_BaseTrimLabel", "BASE TRIM:");                
            }
            else
            {
                replacementStrings.Add("_BaseTrim", "None");
                replacementStrings.Add("_BaseTrimIncluded", String.Empty);
                replacementStrings.Add("_BaseTrimLabel", String.Empty);
            }
            // The base type and both side-wall bracing keys come from enum descriptions.
            replacementStrings.Add("_BaseType", StringUtil.GetEnumDescription(building.BaseCondition));
            replacementStrings.Add("_CoverTrim", "Optional");

            replacementStrings.Add("_FswBracing",
                                   StringUtil.GetEnumDescription(building.FrontWall.WindFramingType));
            replacementStrings.Add("_BswBracing",
                                   StringUtil.GetEnumDescription(building.BackWall.WindFramingType));

            // Contract colors from JobData are used when JobData, its roof color and its wall
            // color all exist; otherwise the building's own colors are used.
            // ValidateContractColors returns no warnings under exactly the same conditions.
            if (poInfo.Job.JobData != null && poInfo.Job.JobData.RoofColor != null && poInfo.Job.JobData.WallColor != null)
            {
                replacementStrings.Add("_RoofColor", poInfo.Job.JobData.RoofColor.Name);
                replacementStrings.Add("_RoofColorChoice", poInfo.Job.JobData.RoofColor.Name);
                replacementStrings.Add("_WallColor", poInfo.Job.JobData.WallColor.Name);
                replacementStrings.Add("_WallColorChoice", poInfo.Job.JobData.WallColor.Name);
                // In this branch the roof trim, wall trim and corner trim colors are dereferenced
                // directly, so the contract must have them set.
                replacementStrings.Add("_RoofTrimColor", poInfo.Job.JobData.RoofTrimColor.Name);
                replacementStrings.Add("_RoofTrimColorChoice", poInfo.Job.JobData.RoofTrimColor.Name);
                replacementStrings.Add("_WallTrimColor", poInfo.Job.JobData.WallTrimColor.Name);
                replacementStrings.Add("_WallTrimColorChoice", poInfo.Job.JobData.WallTrimColor.Name);
                replacementStrings.Add("_CornerTrimColor", poInfo.Job.JobData.CornerTrimColor.Name);
                replacementStrings.Add("_CornerTrimColorChoice", poInfo.Job.JobData.CornerTrimColor.Name);

                // The abbreviation keys _RP, _WP, _RT, _WT and _DC are added only in this contract
                // branch. Templates filled from building colors do not get them.
                replacementStrings.Add("_RP", poInfo.Job.JobData.RoofColor.Abbreviation);
                replacementStrings.Add("_WP", poInfo.Job.JobData.WallColor.Abbreviation);
                replacementStrings.Add("_RT", poInfo.Job.JobData.RoofTrimColor.Abbreviation);
                replacementStrings.Add("_WT", poInfo.Job.JobData.WallTrimColor.Abbreviation);

                // Gutters reuse the roof trim color, read back from the key stored above, while
                // downspouts have their own color. Without gutters the plain keys are blank and
                // the NA variants print "N/A".
                if (building.HasGutters)
                {
                    replacementStrings.Add("_GutterColor", replacementStrings["_RoofTrimColorChoice"]);
                    replacementStrings.Add("_DownspoutsColor", poInfo.Job.JobData.DownspoutsColor.Name);
                    replacementStrings.Add("_GutterColorChoice",  replacementStrings["_RoofTrimColorChoice"]);
                    replacementStrings.Add("_DownspoutsColorChoice", poInfo.Job.JobData.DownspoutsColor.Name);
                    replacementStrings.Add("_GutterColorChoiceNA", replacementStrings["_RoofTrimColorChoice"]);
                    replacementStrings.Add("_DownspoutsColorChoiceNA", replacementStrings["_DownspoutsColorChoice"]);
                    replacementStrings.Add("_DC", poInfo.Job.JobData.DownspoutsColor.Abbreviation);
                }
                else
                {
                    replacementStrings.Add("_GutterColor", String.Empty);
                    replacementStrings.Add("_DownspoutsColor", String.Empty);
                    replacementStrings.Add("_GutterColorChoice", String.Empty);
                    replacementStrings.Add("_DownspoutsColorChoice", String.Empty);
                    replacementStrings.Add("_GutterColorChoiceNA", "N/A");
                    replacementStrings.Add("_DownspoutsColorChoiceNA", "N/A");
                    replacementStrings.Add("_DC", "N/A");
                }

                // Both keys depend on one comparison with a single BuildingColor value. When the
                // roof matches it, _RoofColorIncluded is blank and _RoofGalvalumeBlank names that
                // color. Otherwise the first says "Included" and the second is an underline.
                replacementStrings.Add("_RoofColorIncluded",
                                       poInfo.Job.JobData.RoofColor == BuildingColor.Galvalume
                                           ? string.Empty
                                           : "Included");
                replacementStrings.Add("_RoofGalvalumeBlank",
                                       poInfo.Job.JobData.RoofColor == BuildingColor.Galvalume
                                           ? "Galvalume"
                                           : "_______________________________________");
            }
            else
            {
                // Building branch: color names come from the building and its trim objects. The
                // wall trim color is taken from the cover trim.
                replacementStrings.Add("_RoofColor", building.RoofColor.Name);
                replacementStrings.Add("_RoofColorChoice", building.RoofColor.Name);
                replacementStrings.Add("_WallColor", building.WallColor.Name);
                replacementStrings.Add("_WallColorChoice", building.WallColor.Name);
                replacementStrings.Add("_RoofTrimColor", building.RoofTrim.Color.Name);
                replacementStrings.Add("_RoofTrimColorChoice", building.RoofTrim.Color.Name);
                replacementStrings.Add("_WallTrimColor", building.CoverTrim.Color.Name);
                replacementStrings.Add("_WallTrimColorChoice", building.CoverTrim.Color.Name);
                replacementStrings.Add("_CornerTrimColor", building.CornerTrim.Color.Name);
                replacementStrings.Add("_CornerTrimColorChoice", building.CornerTrim.Color.Name);

                // Same gutter rules as the contract branch, using the building's downspouts color.
                // No _DC key is added here.
                if (building.HasGutters)
                {
                    replacementStrings.Add("_GutterColor", replacementStrings["_RoofTrimColorChoice"]);
                    replacementStrings.Add("_DownspoutsColor", building.DownspountsColor.Name);
                    replacementStrings.Add("_GutterColorChoice", replacementStrings["_RoofTrimColorChoice"]);
                    replacementStrings.Add("_DownspoutsColorChoice", building.DownspountsColor.Name);
                    replacementStrings.Add("_GutterColorChoiceNA", replacementStrings["_RoofTrimColorChoice"]);
                    replacementStrings.Add("_DownspoutsColorChoiceNA", replacementStrings["_DownspoutsColorChoice"]);
                }
                else
                {
                    replacementStrings.Add("_GutterColor", String.Empty);
                    replacementStrings.Add("_DownspoutsColor", String.Empty);
                    replacementStrings.Add("_GutterColorChoice", String.Empty);
                    replacementStrings.Add("_DownspoutsColorChoice", String.Empty);
                    replacementStrings.Add("_GutterColorChoiceNA", "N/A");
                    replacementStrings.Add("_DownspoutsColorChoiceNA", "N/A");
                }

                replacementStrings.Add("_RoofColorIncluded",
                                       building.RoofColor == BuildingColor.Galvalume
                                           ? string.Empty
                                           : "Included");
                replacementStrings.Add("_RoofGalvalumeBlank",
                                       building.RoofColor == BuildingColor.Galvalume
                                           ? "Galvalume"
                                           : "_______________________________________");
            }

            // _BaseTrimColorChoice copies _WallColorChoice, so it must come after the color block,
            // whichever branch ran.
            if (building.BaseTrim.Present)
            {
                replacementStrings.Add("_BaseTrimColorChoice", replacementStrings["_WallColorChoice"]);
            }
            else
            {
                replacementStrings.Add("_BaseTrimColorChoice", string.Empty);
            }

            // Wainscot and skirt keys follow one rule: Yes or No from whether the height is
            // positive, and the converted height only when it is positive, otherwise blank.
            replacementStrings.Add("_HasWainscot",
                                   StringUtil.GetYesNoTitleCaseString(building.WainscotHeight > 0));
            if (building.WainscotHeight > 0)
                replacementStrings.Add("_WainscotHeight",
                                       poInfo.UnitConverterProvider.DistanceUnitConverter.ToTargetUnitShortString(
                                           building.WainscotHeight));
            else
                replacementStrings.Add("_WainscotHeight", string.Empty);
            
            replacementStrings.Add("_HasSkirt",
                                   StringUtil.GetYesNoTitleCaseString(building.SkirtElevation > 0));
            if (building.SkirtElevation > 0)
                replacementStrings.Add("_SkirtElevation",
                                       poInfo.UnitConverterProvider.DistanceUnitConverter.ToTargetUnitShortString(
                                           building.SkirtElevation));
            else
                replacementStrings.Add("_SkirtElevation", string.Empty);

            // Only the side walls can report bypass; both end walls are always reported as flush.
            string sideWallGirtStatus = building.SideWallGirtFlush ? "Flush" : "Bypass"; 
            replacementStrings.Add("_FswGirtStatus", sideWallGirtStatus);
            replacementStrings.Add("_BswGirtStatus", sideWallGirtStatus);
            replacementStrings.Add("_LewGirtStatus", "Flush");
            replacementStrings.Add("_RewGirtStatus", "Flush");

            // A galvanized flag overrides the stored frame color. Girts and purlins share the
            // secondary framing color.
            if (building.PrimaryFramesGalvanized)
            {
                replacementStrings.Add("_FrameColor", "Galvanized");
                
            }
            else
            {
                // GetFrameColorName throws for colors it does not map, so an unmapped FrameColor
                // stops generation here.
                replacementStrings.Add("_FrameColor", GetFrameColorName(building.PrimaryFramesColor));
            }

            if (building.SecondaryFramesGalvanized)
            {
                replacementStrings.Add("_GirtColor", "Galvanized");
                replacementStrings.Add("_PurlinColor", "Galvanized");
            }
            else
            {
                string frameColorName = GetFrameColorName(building.SecondaryFramesColor);
                replacementStrings.Add("_GirtColor", frameColorName);
                replacementStrings.Add("_PurlinColor", frameColorName);
            }
            // End-wall frame types come from the end-wall condition's enum description.
            replacementStrings.Add("_LewFrameType",
                                   StringUtil.GetEnumDescription(building.LeftWall.EndWallCondition));
            replacementStrings.Add("_RewFrameType",
                                   StringUtil.GetEnumDescription(building.RightWall.EndWallCondition));
        }

        /// <summary>
        /// Adds one _&lt;wall&gt;ParapetHeights key per wall. The keys are built from
        /// GetWallAbbreviation, so two walls with the same Side would collide on Add.
        /// </summary>
        private static void AddParapetsReplacementStrings(PurchaseOrderInfo poInfo,
                                                          Dictionary<string, string> replacementStrings)
        {
            foreach (Wall wall in poInfo.JobBuilding.Building.Walls)
            {
                // Every wall gets the key, even one with no parapet bays; its value is then empty.
                AddParapetReplacementStrings(poInfo, replacementStrings, wall);
            }
        }

        private static void AddParapetReplacementStrings(PurchaseOrderInfo poInfo,
                                                         Dictionary<string, string> replacementStrings, Wall wall)
        {
            // For a Side outside the four mapped ones the prefix is just an underscore, giving the
            // key _ParapetHeights.
            string varPrefix = "_" + GetWallAbbreviation(wall);
            replacementStrings.Add(varPrefix + "ParapetHeights",
                                   GetParapetHeightsString(wall, poInfo.UnitConverterProvider));
        }

        /// <summary>
        /// For each wall, merged bay canopies get
        /// _&lt;wall&gt;Canopy&lt;n&gt;Length/Height/Slope/Span keys. Door opening canopies get
        /// _&lt;wall&gt;DCanopy&lt;n&gt; and window opening canopies get
        /// _&lt;wall&gt;WCanopy&lt;n&gt;. All three counters restart at 1 for each wall and run
        /// across all of that wall's bays.
        /// </summary>
        private static void AddCanopiesReplacementStrings(PurchaseOrderInfo poInfo,
                                                          Dictionary<string, string> replacementStrings)
        {
            foreach (Wall wall in poInfo.JobBuilding.Building.Walls)
            {
                // The counters are declared inside the wall loop, so numbering restarts on every
                // wall.
                int doorCanopyId = 1;
                int windowCanopyId = 1;
                int canopyId = 1;
                string varPrefix = "_" + GetWallAbbreviation(wall);
                // MergedBayCanopy groups bay canopies into runs. Each run gets a single numbered
                // key group, whose length is the run's merged length.
                List<MergedBayCanopy> mergedBayCanopies = MergedBayCanopy.GetMergedBayCanopies(wall);
                foreach (MergedBayCanopy mergedBayCanopy in mergedBayCanopies)
                {
                    Canopy canopy = mergedBayCanopy.Canopy;
                    string canopyVarPrefix = varPrefix + "Canopy" + canopyId;
                    AddCanopyReplacementString(poInfo, replacementStrings, canopyVarPrefix, mergedBayCanopy.Length, canopy);
                    // The span is given as one-based bay numbers. A canopy over bay indices 1 to 3
                    // gives "2-4", and a single bay at index 0 gives "1".
                    string span = (mergedBayCanopy.StartBayIndex + 1).ToString();
                    if (mergedBayCanopy.EndBayIndex > mergedBayCanopy.StartBayIndex)
                        span += "-" + (mergedBayCanopy.EndBayIndex + 1);
                    replacementStrings.Add(canopyVarPrefix + "Span", span);
                    ++canopyId;
                }

                // Doors and windows are numbered independently, in bay order. The opening's own
                // width serves as the canopy length.
                foreach (Bay bay in wall.Bays)
                {
                    foreach (FramedOpening opening in bay.FramedOpenings)
                    {
                        if (!opening.IsWindow() && opening.Canopy != null)
                        {
                            AddCanopyReplacementString(poInfo, replacementStrings, 
                                varPrefix + "DCanopy" + doorCanopyId, opening.Width, opening.Canopy);
                            ++doorCanopyId;
                        }
                    }
                    foreach (FramedOpening opening in bay.FramedOpenings)
                    {
                        if (opening.IsWindow() && opening.Canopy != null)
                        {
                            AddCanopyReplacementString(poInfo, replacementStrings,
                                varPrefix + "WCanopy" + windowCanopyId, opening.Width, opening.Canopy);
                            ++windowCanopyId;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the Length, Height and Slope keys under the given prefix. The length is passed in
        /// because merged canopies use the run length, while opening canopies use the opening
        /// width.
        /// </summary>
        private static void AddCanopyReplacementString(PurchaseOrderInfo poInfo, Dictionary<string, string> replacementStrings, string prefix, double length, Canopy canopy)
        {
            replacementStrings.Add(prefix + "Length",
                GetLengthString(length,
                    poInfo.UnitConverterProvider));
            replacementStrings.Add(prefix + "Height",
                GetLengthString(canopy.Height,
                    poInfo.UnitConverterProvider));
            replacementStrings.Add(prefix + "Slope",
                GetSlopeString(canopy.Slope));
        }


        /// <summary>
        /// Adds _MezzSpecialNotes plus one numbered key group per mezzanine (_Mezz1..., _Mezz2...),
        /// in collection order.
        /// </summary>
        private static void AddMezzaninesReplacementStrings(PurchaseOrderInfo poInfo,
                                                            Dictionary<string, string> replacementStrings)
        {
            replacementStrings.Add("_MezzSpecialNotes", poInfo.JobBuilding.Building.MezzanineNotes);
            int mezzanineIndex = 0;
            Building building = poInfo.JobBuilding.Building;
            foreach (Mezzanine mezzanine in poInfo.JobBuilding.Building.Mezzanines)
            {
                string prefix = "_Mezz" + (mezzanineIndex + 1);

                // Positions are shifted by half the building width or length, so a position of
                // minus half the dimension prints as 0. For example, X = -4 in a 20 m wide
                // building prints as 6 m.
                replacementStrings.Add(prefix + "XCoord",
                                        GetLengthString(mezzanine.Position.X + 0.5*building.Width, poInfo.UnitConverterProvider));
                replacementStrings.Add(prefix + "YCoord",
                                       GetLengthString(mezzanine.Position.Y + 0.5*building.Length, poInfo.UnitConverterProvider));
                replacementStrings.Add(prefix + "Width", GetLengthString(mezzanine.Width, poInfo.UnitConverterProvider));
                replacementStrings.Add(prefix + "Length", GetLengthString(mezzanine.Length, poInfo.UnitConverterProvider));
                replacementStrings.Add(prefix + "FloorHeight", GetLengthString(mezzanine.Height, poInfo.UnitConverterProvider));
                // A decking panel is reported as a steel floor; otherwise the floor is plywood.
                replacementStrings.Add(prefix + "FloorSystem", mezzanine.HasDeckingPanel ? "steel" : "plywood");
                replacementStrings.Add(prefix + "DL", GetLoadString(mezzanine.DeadLoad));
                replacementStrings.Add(prefix + "LL", GetLoadString(mezzanine.LiveLoad));
                ++mezzanineIndex;
            }
        }

        /// <summary>
        /// Adds one numbered key group per partition wall (_PartWall1...). The location is "x; y",
        /// shifted by half the building size the same way as mezzanines.
        /// </summary>
        private static void AddPartitionWallsReplacementStrings(PurchaseOrderInfo poInfo,
                                                               Dictionary<string, string> replacementStrings)
        {
            int partitionWallIndex = 1;
            Building building = poInfo.JobBuilding.Building;
            foreach (PartitionWall partitionWall in poInfo.JobBuilding.Building.PartitionWalls)
            {
                string prefix = "_PartWall" + partitionWallIndex;

                replacementStrings.Add(prefix + "Location",
                                       GetLengthString(partitionWall.Position.X + 0.5*building.Width, poInfo.UnitConverterProvider) + "; " +
                                       GetLengthString(partitionWall.Position.Y + 0.5*building.Length, poInfo.UnitConverterProvider));
                // The length uses the full distance converter string, while the insulation
                // thickness uses the small-distance converter, so the two can come out in
                // different units.
                replacementStrings.Add(prefix + "Length",
                                       poInfo.UnitConverterProvider.DistanceUnitConverter.ToTargetUnitString(
                                           partitionWall.Length));
                replacementStrings.Add(prefix + "Insul",
                                       poInfo.UnitConverterProvider.SmallDistanceUnitConverter.ToTargetUnitString(
                                           partitionWall.InsulationThickness));
                replacementStrings.Add(prefix + "Panel",
                                       StringUtil.GetEnumDescription(partitionWall.PanelType));
                // Orientation depends only on IsLongitudinal; any wall that is not longitudinal is
                // called transversal.
                replacementStrings.Add(prefix + "Orientation",
                                       partitionWall.IsLongitudinal() ? "Longitudinal" : "Transversal");
                replacementStrings.Add(prefix + "HasBaseTrim",
                                       StringUtil.GetYesNoTitleCaseString(partitionWall.HasBaseTrim));
                replacementStrings.Add(prefix + "HasClosure",
                                       StringUtil.GetYesNoTitleCaseString(partitionWall.HasTopClosureTrim));                
                // A null girt spacing means automatic spacing. A set value prints as "user defined
                // (...)" with its converted length.
                replacementStrings.Add(prefix + "GirtSpacing",
                    partitionWall.GirtSpacing.HasValue ?
                    "user defined (" + poInfo.UnitConverterProvider.DistanceUnitConverter.ToTargetUnitString(partitionWall.GirtSpacing.Value) + ")"
                    : "auto");
                ++partitionWallIndex;
            }                
        }

        /// <summary>
        /// Keys whose text is the same for every order.
        /// </summary>
        private static void AddFixedReplacementStrings(Dictionary<string, string> replacementStrings)
        {
            replacementStrings.Add("_FswGirtType", "Zee");
            replacementStrings.Add("_BswGirtType", "Zee");
            replacementStrings.Add("_LewGirtType", "Zee");
            replacementStrings.Add("_RewGirtType", "Zee");
            replacementStrings.Add("_FswGirtSize", "Varies");
            replacementStrings.Add("_BswGirtSize", "Varies");
            replacementStrings.Add("_LewGirtSize", "Varies");
            replacementStrings.Add("_RewGirtSize", "Varies");
            replacementStrings.Add("_PurlinSize", "Varies");
        }

        /// <summary>
        /// _JobStatus and the drawing set count are constants. The other keys follow the drawing
        /// certification and the wind speed.
        /// </summary>
        private static void AddOrderInfoReplacementStrings(
            PurchaseOrderInfo poInfo, Dictionary<string, string> replacementStrings)
        {
            replacementStrings.Add("_JobStatus", "N.A.");
            replacementStrings.Add("_NrOfBuildingDrawingSets", "3");
            // Either certified level counts as stamped. Only the design-calculation level adds
            // calculation sets: 2 instead of 0.
            bool drawingsStamped = poInfo.Job.DrawingCertification == DrawingCertification.Certified ||
                                   poInfo.Job.DrawingCertification ==
                                   DrawingCertification.CertifiedWithDesignCalculation;
            replacementStrings.Add("_DrawingsStamped", drawingsStamped ? "STAMPED" : string.Empty);
            // _DrawingsStamped is blank for standard drawings, while _DrawingsType always carries
            // a word.
            replacementStrings.Add("_DrawingsType", drawingsStamped ? "STAMPED" : "STANDARD");
            replacementStrings.Add("_NrOfBuildingCalculationSets",
                                   poInfo.Job.DrawingCertification ==
                                   DrawingCertification.CertifiedWithDesignCalculation
                                       ? "2"
                                       : "0");
            // Wind speed is compared in km/h against 100 mph converted back, about 160.93 km/h.
            // For example, 150 km/h gives " not" and 170 km/h gives an empty string. The leading
            // space lets the word drop into a sentence.
            replacementStrings.Add("_WindNotFasterThan100MPH", poInfo.Job.WindSpeed < 100 / MilesPerKilometer ? " not" : string.Empty);
        }

        /// <summary>
        /// Adds one sheet status per wall and one for the roof, using the public status helpers
        /// further down.
        /// </summary>
        private static void AddWallAndRoofConditionsReplacementStrings(
            PurchaseOrderInfo poInfo, Dictionary<string, string> replacementStrings)
        {
            Building building = poInfo.JobBuilding.Building;
            replacementStrings.Add("_FswSheetStatus", GetSheetStatusString(building, building.FrontWall));
            replacementStrings.Add("_BswSheetStatus", GetSheetStatusString(building, building.BackWall));
            replacementStrings.Add("_LewSheetStatus", GetSheetStatusString(building, building.LeftWall));
            replacementStrings.Add("_RewSheetStatus", GetSheetStatusString(building, building.RightWall));
            replacementStrings.Add("_RoofSheetStatus", GetRoofSheetStatusString(building));
        }

        /// <summary>
        /// First the option prices for each thickness, then the included flags and summary keys for
        /// wall and roof insulation, then the shipping keys.
        /// </summary>
        private static void AddRoofAndWallInsulationReplacementStrings(
            PurchaseOrderInfo poInfo, Dictionary<string, string> replacementStrings, decimal discountFactor)
        {
            Building building = poInfo.JobBuilding.Building;
            replacementStrings.Add("_3InchWallInsulationPrice",
                                   GetPriceString(
                                       poInfo.TotalBuildingOptionPricesForCompany.ThreeInchWallInsulation));
            replacementStrings.Add("_4InchWallInsulationPrice",
                                   GetPriceString(
                                       poInfo.TotalBuildingOptionPricesForCompany.FourInchWallInsulation));
            replacementStrings.Add("_6InchWallInsulationPrice",
                                   GetPriceString(
                                       poInfo.TotalBuildingOptionPricesForCompany.SixInchWallInsulation));

            // For each standard thickness, the metres are rounded to whole inches to build the key
            // name, such as _4InchWallInsulationIncluded. That key reads "Included" only for the
            // thickness that matches the building within the tolerance.
            foreach (double thickness in InsulationThickness.All)
            {
                // The rounded inch count must be 3, 4 or 6 for the price lookup below, because
                // only those three price keys are added above.
                int inches = (int) System.Math.Round(thickness*InchesPerMeter);
                bool included = WW.Math.MathUtil.AreApproxEqual(
                    building.WallInsulationThickness, thickness, ApproxTolerance);
                replacementStrings.Add("_" + inches + "InchWallInsulationIncluded",
                                       included ? "Included" : string.Empty);
                // The matching thickness also fills the summary keys. _WallInsulationPrice copies
                // the per-thickness price key for the same inch value, and the R-values come from
                // rvalue.
                if (included)
                {
                    replacementStrings.Add("_WallInsulationType", "WMP-50");
                    replacementStrings.Add("_WallInsulationTypeOptional", "WMP-50");
                    replacementStrings.Add("_WallInsulationYN", "Yes");
                    replacementStrings.Add("_WallInsulationIncluded", "Included");
                    replacementStrings.Add("_WallInsulationincluded", "included");
                    replacementStrings.Add("_WallInsulationIncludedNot", "Included");
                    replacementStrings.Add("_WallInsulationincludednot", "included");
                    replacementStrings.Add("_WallInsulationIncludedOptional", "Included");

                    replacementStrings.Add("_WallInsulationThickness", String.Format("{0}\"", inches));
                    replacementStrings.Add("_WallInsulationThicknessOptional", 
                        String.Format("{0}\" Included", inches));
                    replacementStrings.Add("_WallInsulationPrice",
                                           replacementStrings["_" + inches + "InchWallInsulationPrice"]);
                    replacementStrings.Add("_WallInsulationRValue", rvalue(inches));
                    replacementStrings.Add("_WallInsulationRValueOptional", rvalue(inches));
                }
            }

            // No standard thickness matched, meaning no insulation or a non-standard value. The
            // summary keys get blank, No or Not Included wording, while the Optional variants
            // still offer the 3-inch choice.
            if (!replacementStrings.ContainsKey("_WallInsulationThickness"))
            {
                // Three inches is the thickness quoted in the Optional keys; rvalue turns it into
                // R-10.
                int inches = 3;
                replacementStrings.Add("_WallInsulationType", "");
                replacementStrings.Add("_WallInsulationTypeOptional", "WMP-50");
                replacementStrings.Add("_WallInsulationYN", "No");
                replacementStrings.Add("_WallInsulationIncluded", "");
                replacementStrings.Add("_WallInsulationincluded", "");
                replacementStrings.Add("_WallInsulationIncludedOptional", "Optional");
                replacementStrings.Add("_WallInsulationIncludedNot", "Not Included");
                replacementStrings.Add("_WallInsulationincludednot", "not included");

                replacementStrings.Add("_WallInsulationThickness", "");
                replacementStrings.Add("_WallInsulationThicknessOptional", "Optional");
                replacementStrings.Add("_WallInsulationPrice", "");
                replacementStrings.Add("_WallInsulationRValue", "");
                replacementStrings.Add("_WallInsulationRValueOptional", rvalue(inches));
            }
			


            // Roof insulation follows exactly the wall rules above, with Roof in the key names.
            replacementStrings.Add("_3InchRoofInsulationPrice",
                                   GetPriceString(
                                       poInfo.TotalBuildingOptionPricesForCompany.ThreeInchRoofInsulation));
            replacementStrings.Add("_4InchRoofInsulationPrice",
                                   GetPriceString(
                                       poInfo.TotalBuildingOptionPricesForCompany.FourInchRoofInsulation));
            replacementStrings.Add("_6InchRoofInsulationPrice",
                                   GetPriceString(
                                       poInfo.TotalBuildingOptionPricesForCompany.SixInchRoofInsulation));

            foreach (double thickness in InsulationThickness.All)
            {
                int inches = (int)System.Math.Round(thickness * InchesPerMeter);
                bool included = WW.Math.MathUtil.AreApproxEqual(
                    building.RoofInsulationThickness, thickness, ApproxTolerance);
                replacementStrings.Add("_" + inches + "InchRoofInsulationIncluded",
                                       included ? "Included" : string.Empty);
                if (included)
                {
                    replacementStrings.Add("_RoofInsulationType", "WMP-50");
                    replacementStrings.Add("_RoofInsulationTypeOptional", "WMP-50");
                    replacementStrings.Add("_RoofInsulationYN", "Yes");
                    replacementStrings.Add("_RoofInsulationIncluded", "Included");
                    replacementStrings.Add("_RoofInsulationincluded", "included");
                    replacementStrings.Add("_RoofInsulationIncludedNot", "Included");
                    replacementStrings.Add("_RoofInsulationincludednot", "included");
                    replacementStrings.Add("_RoofInsulationIncludedOptional", "Included");

                    replacementStrings.Add("_RoofInsulationThickness", String.Format("{0}\"", inches));
                    replacementStrings.Add("_RoofInsulationThicknessOptional", 
                        String.Format("{0}\" Included", inches));
                    replacementStrings.Add("_RoofInsulationPrice",
                                           replacementStrings["_" + inches + "InchRoofInsulationPrice"]);
                    replacementStrings.Add("_RoofInsulationRValue", rvalue(inches));
                    replacementStrings.Add("_RoofInsulationRValueOptional", rvalue(inches));
                }
            }

            // Same fallback as for walls: with no matching roof thickness, the Optional keys quote
            // the 3-inch roof insulation.
            if (!replacementStrings.ContainsKey("_RoofInsulationThickness"))
            {
                int inches = 3;
                replacementStrings.Add("_RoofInsulationType", "");
                replacementStrings.Add("_RoofInsulationTypeOptional", "WMP-50");
                replacementStrings.Add("_RoofInsulationYN", "No");
                replacementStrings.Add("_RoofInsulationIncluded", "");
                replacementStrings.Add("_RoofInsulationincluded", "");
                replacementStrings.Add("_RoofInsulationIncludedNot", "Not Included");
                replacementStrings.Add("_RoofInsulationincludednot", "not included");
                replacementStrings.Add("_RoofInsulationIncludedOptional", "Optional");

                replacementStrings.Add("_RoofInsulationThickness", "");
                replacementStrings.Add("_RoofInsulationThicknessOptional", "Optional");
                replacementStrings.Add("_RoofInsulationPrice", "");
                replacementStrings.Add("_RoofInsulationRValue", "");
                replacementStrings.Add("_RoofInsulationRValueOptional", rvalue(inches));
            }

            // The shipping statement is a fixed label. Only the keys below depend on the price.
            replacementStrings.Add("_InsulationShipStatement", 
                    "INSULATION SHIPPING");
            // Insulation shipping counts as included only when its price is positive.
            replacementStrings.Add("_InsulationShipIncluded",
                                   poInfo.TotalJobPricesForCompany.InsulationShipping > 0 ? "Included" : "");
            replacementStrings.Add("_InsulationShipIncludedOptional",
                                   poInfo.TotalJobPricesForCompany.InsulationShipping > 0 ? "Included" : "Optional");
            replacementStrings.Add("_BuildingShipPrice",
                                   GetPriceString(
                                       poInfo.TotalJobPricesForCompany.BuildingShipping));
            replacementStrings.Add("_InsulationShipPrice",
                                   GetPriceString(
                                       poInfo.TotalJobPricesForCompany.InsulationShipping));
            // _InsulationShipPriceOptional falls back in turn: the actual shipping price when
            // positive, else the quote's estimated insulation shipping when positive, else "TBD".
            decimal estimatedInsulationShipping = poInfo.Job.JobQuote.EstimatedInsulationShipping;
            replacementStrings.Add("_InsulationShipPriceOptional",
			                       poInfo.TotalJobPricesForCompany.InsulationShipping > 0? 
			                       GetPriceString(poInfo.TotalJobPricesForCompany.InsulationShipping) : 
			                       estimatedInsulationShipping > 0? GetPriceString(estimatedInsulationShipping) : "TBD");
            // Here only an exact zero shows "TBD". Any other value, positive or not, is printed as
            // a price.
            replacementStrings.Add("_InsulationShipTBD",
                                   poInfo.TotalJobPricesForCompany.InsulationShipping == 0 ? "TBD" : GetPriceString(poInfo.TotalJobPricesForCompany.InsulationShipping));
        }

        /// <summary>
        /// Maps the whole-inch thicknesses 3, 4 and 6 to their R-value labels. Any other inch count
        /// gives an empty string.
        /// </summary>
        private static string rvalue(int inches)
        {
            if (inches == 3) return "R-10";
            if (inches == 4) return "R-13";
            if (inches == 6) return "R-19";
            return string.Empty;
        }

        /// <summary>
        /// Lists readable warnings about the job's contract colors, meant to be checked before
        /// generation. It returns an empty list when there is no contract or the contract lacks a
        /// roof or wall color, the same case in which AddBuildingReplacementStrings falls back to
        /// building colors.
        /// </summary>
        public static List<string> ValidateContractColors(Job job)
        {
            var result = new List<string>();

            JobData contract = job.JobData;
            
            // An empty list here means the contract colors are not used at all, so there is
            // nothing to check.
            if (contract == null || contract.RoofColor == null || contract.WallColor == null)
                return result;

            if(contract.RoofTrimColor == null)
            {
                result.Add("Customer contract in CRM indicates no roof trim color.");
            }
            if(contract.WallTrimColor == null)
            {
                result.Add("Customer contract in CRM indicates no wall trim color.");
            }

            // The downspouts warning is added at most once, for the first building with gutters.
            // If no building has gutters, a missing downspouts color is not reported.
            if (contract.DownspoutsColor == null)
            {
                foreach (JobBuilding jobBuilding in job.Buildings)
                {
                    if (jobBuilding.Building.HasGutters)
                    {
                        result.Add(
                            "Customer contract in CRM indicates no downspouts color but this building has gutters.");
                        break;
                    }
                }
            }
            
            return result;
        }

        /// <summary>
        /// Job-wide option totals over every building of the job, not just the purchase order's
        /// building. Per-building prices are kept in job.Buildings order so that the status helpers
        /// can index them by the same position.
        /// </summary>
        public static void AddJobWideOptionReplacementStrings(PurchaseOrderInfo poInfo, Dictionary<string, string> replacementStrings, decimal discountFactor)
        {
            Job job = poInfo.Job;
            int noOfLayersToBeExcluded = poInfo.NoOfPricingLayersToBeExcludedForCompany;
            List<BuildingOptionPrices> buildingOptionPrices = new List<BuildingOptionPrices>();
            // The pricing-layer count to exclude is passed both to each per-building sum and to
            // the job sum, so the two stay on the same basis.
            foreach (var jobBuilding in job.Buildings)
            {
                buildingOptionPrices.Add(BuildingOptionPrices.SumForBuilding(jobBuilding, noOfLayersToBeExcluded));
                
            }
            BuildingOptionPrices totalBuildingOptionPricesForJob = BuildingOptionPrices.SumForJob(job, noOfLayersToBeExcluded);

            // Only the gutter total is multiplied by the discount factor; the insulation totals
            // are printed as summed.
            replacementStrings.Add("_TotalGutterPrice", GetPriceString(totalBuildingOptionPricesForJob.GuttersAndDownspouts*discountFactor));

            replacementStrings.Add("_Total3InchRoofInsulationPrice", GetPriceString(totalBuildingOptionPricesForJob.ThreeInchRoofInsulation));
            replacementStrings.Add("_Total4InchRoofInsulationPrice", GetPriceString(totalBuildingOptionPricesForJob.FourInchRoofInsulation));
            replacementStrings.Add("_Total6InchRoofInsulationPrice", GetPriceString(totalBuildingOptionPricesForJob.SixInchRoofInsulation));
            
            replacementStrings.Add("_Total3InchWallInsulationPrice", GetPriceString(totalBuildingOptionPricesForJob.ThreeInchWallInsulation));
            replacementStrings.Add("_Total4InchWallInsulationPrice", GetPriceString(totalBuildingOptionPricesForJob.FourInchWallInsulation));
            replacementStrings.Add("_Total6InchWallInsulationPrice", GetPriceString(totalBuildingOptionPricesForJob.SixInchWallInsulation));

            AddJobWideGutterStatus(job, replacementStrings, buildingOptionPrices, discountFactor);

            // Called once for the roof and once for the walls. Each call adds its own
            // _Total...IncludedNot and _Total...Thickness keys.
            AddJobWideInsulationStatus(job, replacementStrings, buildingOptionPrices, true);
            AddJobWideInsulationStatus(job, replacementStrings, buildingOptionPrices, false);
        }

        /// <summary>
        /// Summarises gutters across the job into _TotalGutterIncludedNot. The value is "Not
        /// Included" when no building has gutters, which includes a job with no buildings, and
        /// "Included" when all do. Otherwise there is one line per building, such as "&lt;name&gt;:
        /// Included (&lt;price&gt;)", joined by WordLineBreak.
        /// </summary>
        private static void AddJobWideGutterStatus(Job job, Dictionary<string, string> replacementStrings, List<BuildingOptionPrices> buildingOptionPrices, decimal discountFactor)
        {
            int noOfBuildings = job.Buildings.Count;
            int noOfBuildingsWithGutters = 0;
            foreach (var jobBuilding in job.Buildings)
            {
                if (jobBuilding.Building.HasGutters)
                {
                    ++noOfBuildingsWithGutters;
                }
            }
            string gutterIncludedNot;
            // The zero case is tested first, so an empty job is reported as "Not Included" rather
            // than "Included".
            if (noOfBuildingsWithGutters == 0)
            {
                gutterIncludedNot = "Not Included";
            }
            else if (noOfBuildingsWithGutters == noOfBuildings)
            {
                gutterIncludedNot = "Included";
            }
            else // gutters only for some buildings
            {
                List<string> buildingsIncludedList = new List<string>();
                for (int x = 0; x < noOfBuildings; ++x)
                {
                    var jobBuilding = job.Buildings[x];
                    string defaultBuildingName = jobBuilding.GetComputedDisplayName();
                    string gutterIncluded = jobBuilding.Building.HasGutters ? "Included" : "Not Included";
                    // The price is the building's own gutter option price times the discount
                    // factor. It is listed for buildings without gutters too.
                    string price = GetPriceString(buildingOptionPrices[x].GuttersAndDownspouts*discountFactor);
                    buildingsIncludedList.Add(String.Format("{0}: {1} ({2})", defaultBuildingName, gutterIncluded,
                                                            price));
                }
                // WordLineBreak puts each building on its own line inside a single template field.
                gutterIncludedNot = String.Join(WordLineBreak, buildingsIncludedList.ToArray());
            }
            replacementStrings.Add("_TotalGutterIncludedNot", gutterIncludedNot);

        }

        /// <summary>
        /// Summarises roof or wall insulation across buildings. A building counts as insulated only
        /// when its thickness matches a standard thickness, and every thickness is compared with
        /// the first building's.
        /// </summary>
        private static void AddJobWideInsulationStatus(Job job, Dictionary<string, string> replacementStrings, List<BuildingOptionPrices> buildingOptionPrices, bool isRoof)
        {
            string varPrefix = isRoof ? "_TotalRoofInsulation" : "_TotalWallInsulation";
            int noOfBuildings = job.Buildings.Count;
            int noOfBuildingsWithInsulation = 0;
            bool allEqualThickness = true;
            double noInsulationThickness = 0;
            double commonThickness = noInsulationThickness;
            for (int x = 0; x < noOfBuildings; ++x)
            {
                Building building = job.Buildings[x].Building;
                double thickness = isRoof ? building.RoofInsulationThickness : building.WallInsulationThickness;
                bool insulated = IsStandardInsulationThickness(thickness);
                if (insulated)
                    noOfBuildingsWithInsulation++;
                // The first building fixes commonThickness. Any later building outside the
                // tolerance clears allEqualThickness, including uninsulated ones.
                if (x == 0)
                {
                    commonThickness = thickness;
                }
                else if (!WW.Math.MathUtil.AreApproxEqual(thickness, commonThickness, ApproxTolerance))
                {
                    allEqualThickness = false;
                }
            }
            string includedNot;
            string thicknessString;
            // No insulated building gives "Not Included" and no thickness. All buildings insulated
            // at one thickness give "Included" and the inches; for example, 0.1016 m everywhere
            // gives 4". Any mix lists each building, such as A: 3" (price) and B: None, joined by
            // WordLineBreak, and leaves the thickness blank.
            if (noOfBuildingsWithInsulation == 0)
            {
                includedNot = "Not Included";
                thicknessString = string.Empty;
            }
            else if (noOfBuildingsWithInsulation == noOfBuildings && allEqualThickness)
            {
                includedNot = "Included";
                // commonThickness is the first building's value. Because all buildings are within
                // the tolerance of it, rounding it stands for every building.
                thicknessString = String.Format("{0}\"", (int)System.Math.Round(commonThickness*InchesPerMeter));
            }
            else
            {
                List<string> buildingsIncludedList = new List<string>();
                for (int x = 0; x < noOfBuildings; ++x)
                {
                    var jobBuilding = job.Buildings[x];
                    string defaultBuildingName = jobBuilding.GetComputedDisplayName();
                    Building building = jobBuilding.Building;
                    double thickness = isRoof ? building.RoofInsulationThickness : building.WallInsulationThickness;
                    string insulIncluded;
                    if (IsStandardInsulationThickness(thickness))
                    {
                        int inches = (int) System.Math.Round(thickness*InchesPerMeter);
                        // The price comes from that building's own option prices, matched by list
                        // position to job.Buildings.
                        decimal price = GetInsulationOptionPrice(buildingOptionPrices[x], inches, isRoof);
                        insulIncluded = String.Format("{0}\" ({1})", inches, GetPriceString(price));
                    }
                    else
                    {
                        // Non-standard thicknesses, including zero, are reported as "None" rather
                        // than by their value.
                        insulIncluded = "None";
                    }
                    buildingsIncludedList.Add(String.Format("{0}: {1}", defaultBuildingName, insulIncluded));
                }
                includedNot = String.Join(WordLineBreak, buildingsIncludedList.ToArray());
                thicknessString = string.Empty;
            }
            replacementStrings.Add(varPrefix + "IncludedNot", includedNot);
            replacementStrings.Add(varPrefix + "Thickness", thicknessString);
        }

        /// <summary>
        /// True when the thickness lies within the tolerance of any entry in
        /// InsulationThickness.All.
        /// </summary>
        private static bool IsStandardInsulationThickness(double thickness)
        {
            foreach (double standardThickness in InsulationThickness.All)
            {
                if (WW.Math.MathUtil.AreApproxEqual(thickness, standardThickness, ApproxTolerance))
                    return true;
            }
            return false;
        }

        //invalid thickness returns 0
        private static decimal GetInsulationOptionPrice(BuildingOptionPrices optionPrices, int inches, bool isRoof)
        {
            // Picks the roof or wall price for 3, 4 or 6 inches, the same inch counts that rvalue
            // maps.
            if (inches == 3)
            {
                return isRoof ? optionPrices.ThreeInchRoofInsulation : optionPrices.ThreeInchWallInsulation;
            }
            if (inches == 4)
            {
                return isRoof ? optionPrices.FourInchRoofInsulation : optionPrices.FourInchWallInsulation;
            }
            if (inches == 6)
            {
                return isRoof ? optionPrices.SixInchRoofInsulation : optionPrices.SixInchWallInsulation;
            }
            return decimal.Zero;
        }

        /// <summary>
        /// Crane keys hold real values when the building has a crane. Otherwise every key is
        /// "N.A.", so templates always find them.
        /// </summary>
        private static void AddCraneReplacementStrings(PurchaseOrderInfo poInfo, Dictionary<string, string> replacementStrings)
        {
            Building building = poInfo.JobBuilding.Building;
            replacementStrings.Add("_CraneIncluded", building.HasCrane ? "Included" : string.Empty);
            if (building.HasCrane)
            {
                // Runway height, rail height and top-to-wheel-bottom use the small-distance
                // converter. Beam height, runway length and span use the regular distance
                // converter, and capacity uses the big-weight converter.
                replacementStrings.Add("_CraneRunwayHeight",
                    poInfo.UnitConverterProvider.SmallDistanceUnitConverter.ToTargetUnitShortString(
                        building.CraneRunwayHeight));
                replacementStrings.Add("_CraneRailHeight",
                    poInfo.UnitConverterProvider.SmallDistanceUnitConverter.ToTargetUnitShortString(
                        building.CraneRailHeight));
                replacementStrings.Add("_CraneTopToWheelBottom",
                    poInfo.UnitConverterProvider.SmallDistanceUnitConverter.ToTargetUnitShortString(
                        building.CraneTopToWheelBottom));
                replacementStrings.Add("_CraneBeamHeight",
                    poInfo.UnitConverterProvider.DistanceUnitConverter.ToTargetUnitShortString(
                        building.CraneBeamHeight));
                // The runway length is the front wall's extent from Left to Right.
                replacementStrings.Add("_CraneRunwayLength",
                    poInfo.UnitConverterProvider.DistanceUnitConverter.ToTargetUnitShortString(
                        building.FrontWall.Right - building.FrontWall.Left));
                replacementStrings.Add("_CraneCapacity",
                    poInfo.UnitConverterProvider.BigWeightUnitConverter.ToTargetUnitShortString(
                        building.CraneCapacity));
                // The span is the distance between the right and left rafter clearance columns
                // minus a fixed offset. It reads BuildingMaterials directly, so materials must be
                // computed whenever the building has a crane.
                double craneSpan = poInfo.JobBuilding.BuildingMaterials.RFClearanceRightColumn.X -
                                   poInfo.JobBuilding.BuildingMaterials.RFClearanceLeftColumn.X - 0.43179999999999996;
                replacementStrings.Add("_CraneSpan",
                    poInfo.UnitConverterProvider.DistanceUnitConverter.ToTargetUnitShortString(craneSpan));
            }
            else
            {
                replacementStrings.Add("_CraneRunwayHeight", "N.A.");
                replacementStrings.Add("_CraneRailHeight", "N.A.");
                replacementStrings.Add("_CraneTopToWheelBottom", "N.A.");
                replacementStrings.Add("_CraneBeamHeight", "N.A.");
                replacementStrings.Add("_CraneRunwayLength", "N.A.");
                replacementStrings.Add("_CraneCapacity", "N.A.");
                replacementStrings.Add("_CraneSpan", "N.A.");
            }
        }

        /// <summary>
        /// Fills numbered accessory slots _2Accessory&lt;n&gt; with the name and the PiecePrice,
        /// Quantity and TotalPrice keys. Numbering starts at 1 and runs on through job accessories,
        /// then marked-up line items, then grouped doors, so slot numbers depend on all three
        /// collections.
        /// </summary>
        private static void AddAccessoriesReplacementStrings(PurchaseOrderInfo poInfo, Dictionary<string, string> replacementStrings)
        {
            Building building = poInfo.JobBuilding.Building;
            int accessoryId = 0;
            foreach (AccessoryQuantity accessoryQuantity in poInfo.Job.AccessoryQuantityCollection)
            {
                accessoryId++;
                replacementStrings.Add("_2Accessory" + accessoryId, accessoryQuantity.AccessoryType.Name);
                // The unit price is cost times one plus the accessories markup fraction. For
                // example, a cost of 100 with a fraction of 0.15 gives 115, and a quantity of 3
                // gives a total of 345.
                decimal unitCost = accessoryQuantity.AccessoryType.Cost * (decimal)(1.0 + poInfo.TotalJobMarkupForCompany.AccessoriesFraction);
                replacementStrings.Add("_2Accessory" + accessoryId + "PiecePrice", GetPriceString(unitCost));
                replacementStrings.Add("_2Accessory" + accessoryId + "Quantity", accessoryQuantity.Quantity.ToString());
                decimal totalCost = unitCost * accessoryQuantity.Quantity;
                replacementStrings.Add("_2Accessory" + accessoryId + "TotalPrice", GetPriceString(totalCost));
            }
            

            foreach (LineItemQuantity lineItemQuantity in poInfo.Job.LineItemQuantityCollection)
            {
                // Only line items with a markup entry for the supplier company get a slot. Their
                // price uses the line item's total markup factor for the supplier and, when one is
                // present, the dealer company.
                if (lineItemQuantity.LineItem.Markup.FindMarkup(poInfo.SupplierCompany.Company) != null)
                {
                    accessoryId++;
                    replacementStrings.Add("_2Accessory" + accessoryId, lineItemQuantity.LineItem.Name);
                    decimal unitCost = lineItemQuantity.LineItem.Cost*
                        (decimal) lineItemQuantity.LineItem.GetTotalMarkupFactor(
                            poInfo.SupplierCompany.Company, poInfo.DealerCompany == null ? null : poInfo.DealerCompany.Company);
                    replacementStrings.Add("_2Accessory" + accessoryId + "PiecePrice", GetPriceString(unitCost));
                    replacementStrings.Add("_2Accessory" + accessoryId + "Quantity", lineItemQuantity.Quantity.ToString());
                    decimal totalCost = unitCost*lineItemQuantity.Quantity;
                    replacementStrings.Add("_2Accessory" + accessoryId + "TotalPrice", GetPriceString(totalCost));
                }
            }

            //Add door quantities:
            List<DoorQuantity> doorQuantities = new List<DoorQuantity>();
            // Doors from framed openings on all walls and bays are grouped. The first existing
            // DoorQuantity that Matches the opening has its count increased; otherwise a new group
            // starts with that opening.
            foreach (Wall wall in building.Walls)
            {
                foreach (Bay bay in wall.Bays)
                {
                    foreach (FramedOpening framedOpening in bay.FramedOpenings)
                    {
                        if (framedOpening.Door != null)
                        {
                            bool exists = false;
                            foreach (DoorQuantity doorQuantity in doorQuantities)
                            {
                                if (doorQuantity.Matches(framedOpening))
                                {
                                    doorQuantity.Quantity += 1;
                                    exists = true;
                                    // The search stops at the first match, so an opening is
                                    // counted in exactly one group.
                                    break;
                                }
                            }
                            if(!exists)
                            {
                                doorQuantities.Add(new DoorQuantity(framedOpening));
                            }
                        }
                    }
                }
            }
            // Door prices are raised by the building markup's door fraction. The door name
            // includes its converted width and height.
            decimal factor = 1m + (decimal) poInfo.TotalBuildingMarkupForCompany.DoorsFraction;
            foreach (DoorQuantity doorQuantity in doorQuantities)
            {
                accessoryId++;
                replacementStrings.Add("_2Accessory" + accessoryId, "Door: " + doorQuantity.Name + " (" +
                                       GetLengthString(doorQuantity.Width,
                                                       poInfo.UnitConverterProvider) + " x " +
                                       GetLengthString(doorQuantity.Height, poInfo.UnitConverterProvider) + ")");
                decimal cost = doorQuantity.Cost*factor;
                replacementStrings.Add("_2Accessory" + accessoryId + "PiecePrice", GetPriceString(cost));
                replacementStrings.Add("_2Accessory" + accessoryId + "Quantity", doorQuantity.Quantity.ToString());
                decimal totalCost = cost*doorQuantity.Quantity;
                replacementStrings.Add("_2Accessory" + accessoryId + "TotalPrice", GetPriceString(totalCost));
            }

            //Add the single-string accessory field:
            List<string> accessoryDescriptions = new List<string>();
            // _Accessories lists every filled slot as "name (Quan. n)" in slot order, read back
            // from the keys above. It is "N/A" when there are no slots.
            for (int x = 1; x <= accessoryId; x++) 
            {
                accessoryDescriptions.Add(String.Format("{0} (Quan. {1})", replacementStrings["_2Accessory" + x], replacementStrings["_2Accessory" + x + "Quantity"]));
            }
            if (accessoryDescriptions.Count > 0)
                replacementStrings.Add("_Accessories", string.Join(", ", accessoryDescriptions.ToArray()));
            else
                replacementStrings.Add("_Accessories", "N/A");


            //Clear the remaining accessory slots:
            for (accessoryId += 1; accessoryId < 20; accessoryId++)
            {
                // Slots after the last used one, up to 19, are set to empty strings so that unused
                // template fields render blank. With 3 slots used, slots 4 through 19 are cleared;
                // with 19 or more used, none are.
                replacementStrings.Add("_2Accessory" + accessoryId, string.Empty);
                replacementStrings.Add("_2Accessory" + accessoryId + "PiecePrice", string.Empty);
                replacementStrings.Add("_2Accessory" + accessoryId + "Quantity", string.Empty);
                replacementStrings.Add("_2Accessory" + accessoryId + "TotalPrice", string.Empty);
            }

        }

        /// <summary>
        /// Builds a one-line summary of a wall's canopies. Merged bay canopies come first, as "c1:
        /// L: ..., W: ... slope: 3.0 : 12", then door canopies as dc&lt;n&gt; and window canopies
        /// as wc&lt;n&gt;, all separated by commas. Dimension text uses the context's style
        /// overrides, with metres scaled by the context's drawing factor.
        /// </summary>
        private static string GetCanopiesString(Wall wall, DrawingInfoContext context)
        {
            string retVal = string.Empty;
            bool first = true;
            List<MergedBayCanopy> mergedBayCanopies = MergedBayCanopy.GetMergedBayCanopies(wall);
            int canopyId = 1;
            foreach (MergedBayCanopy mergedBayCanopy in mergedBayCanopies)
            {
                Canopy canopy = mergedBayCanopy.Canopy;
                if (first)
                    first = false;
                else
                    retVal += ", ";
                // The slope here is formatted with the current culture, while GetSlopeString uses
                // en-US.
                retVal += "c" + canopyId + ": L: " + DxfDimension.GetLinearMeasurementText(context.DimStyleOverrides, mergedBayCanopy.Length*context.MeterToAutocadScaling)
                    + ", W: " + DxfDimension.GetLinearMeasurementText(context.DimStyleOverrides, mergedBayCanopy.Canopy.Width*context.MeterToAutocadScaling)
                    + " slope: " + (canopy.Slope*12).ToString("0.0") + " : 12";
                ++canopyId;
            }
            IList<Bay> bays = wall.Bays;
            double left = 0;
            int doorCanopyId = 1;
            // Doors are numbered in one pass over all bays and windows in a second pass, so every
            // door canopy comes before every window canopy in the text.
            for (int bayIndex = 0; bayIndex < bays.Count; ++bayIndex)
            {
                Bay bay = bays[bayIndex];
                double right = left + bay.Width;
                foreach (FramedOpening opening in bay.FramedOpenings)
                {
                    if (opening.Canopy != null && !opening.IsWindow())
                    {
                        AddOpeningCanopyString(context, ref retVal, ref first, doorCanopyId, opening);
                        ++doorCanopyId;
                    }
                }
                left = right;
            }
            double ld = 0;
            for (int bayIndex = 0, windowCanopyId = 1; bayIndex < bays.Count; ++bayIndex)
            {
                Bay bay = bays[bayIndex];
                double rd = ld + bay.Width;
                foreach (FramedOpening opening in bay.FramedOpenings)
                {
                    if (opening.Canopy != null && opening.IsWindow())
                    {
                        AddOpeningCanopyString(context, ref retVal, ref first, windowCanopyId, opening);
                        ++windowCanopyId;
                    }
                }
                ld = rd;
            }

            return retVal;

        }

        /// <summary>
        /// Appends one opening-canopy entry, prefixed "w" or "d" according to the opening type. The
        /// flag is shared by reference so that only the first entry of the whole string skips the
        /// comma. The id parameter carries either the door counter or the window counter.
        /// </summary>
        private static void AddOpeningCanopyString(DrawingInfoContext context, ref string result, ref bool first, int doorCanopyId, FramedOpening opening)
        {
            Canopy canopy = opening.Canopy;
            if (first)
                first = false;
            else
                result += ", ";
            result += (opening.IsWindow() ? "w" : "d") + "c" + doorCanopyId + " L: " + DxfDimension.GetLinearMeasurementText(context.DimStyleOverrides, opening.Width*context.MeterToAutocadScaling)
                      + ", W: " + DxfDimension.GetLinearMeasurementText(context.DimStyleOverrides, canopy.Width*context.MeterToAutocadScaling)
                      + " slope: " + (canopy.Slope*12).ToString("0.0") + " : 12";
        }

        /// <summary>
        /// Maps the four known frame colors to display names and throws ApplicationException for
        /// any other value.
        /// </summary>
        private static string GetFrameColorName(FrameColor frameColor)
        {
            string frameColorName = string.Empty;
            if (frameColor == FrameColor.Galvanized)
            {
                frameColorName = "Galvanized";
            }
            else if (frameColor == FrameColor.Red)
            {
                frameColorName = "Red oxide";
            }
            else if (frameColor == FrameColor.Gray)
            {
                frameColorName = "Gray";
            }
            else if (frameColor == FrameColor.GrayPrimed)
            {
                frameColorName = "Gray primed";
            }
            else
            {
                throw new ApplicationException("Unknown frame color: " + frameColor.Name);
            }
            return frameColorName;
        }

        /// <summary>
        /// Describes side-wall eave extensions as runs of consecutive bays with equal extension.
        /// For example, extensions 0.3, 0.3, 0.6 give "2 x 0.3, 1 x 0.6" in converted units, while
        /// equal extensions on every bay give just the single length.
        /// </summary>
        public static string GetEaveExtensionsDescription(SideWall sideWall, IUnitConverterProvider unitConverterProvider)
        {
            var result = string.Empty;
            // -1 serves as a start marker that no real extension equals, so the first bay always
            // opens a run.
            double exLast = -1;
            int xCnt = 0;
            SideWallBay[] sideWallBays = sideWall.SideWallBays;
            foreach (SideWallBay bay in sideWallBays)
            {
                // Uses Comparer.AreApproxEqual rather than MathUtil with ApproxTolerance.
                if (ALTENOR.Data.Comparer.AreApproxEqual(exLast, bay.EaveExtension))
                {
                    xCnt++;
                }
                else
                {
                    // A run is written out only when the value changes; the last run is written
                    // after the loop.
                    if (xCnt > 0)
                    {
                        if (result.Length > 0)
                            result += ", ";
                        result += string.Format("{0} x {1}", xCnt, GetLengthString(exLast, unitConverterProvider));
                    }
                    exLast = bay.EaveExtension;
                    xCnt = 1;
                }
            }
            if (result.Length > 0)
                result += ", ";
            // When one run covers every bay, the count prefix is dropped.
            if (xCnt == sideWallBays.Length)
            {
                result += string.Format("{0}", GetLengthString(exLast, unitConverterProvider));
            }
            else
            {
                result += string.Format("{0} x {1}", xCnt, GetLengthString(exLast, unitConverterProvider));
            }
            return result;
        }

        /// <summary>
        /// Lists bay ranges on a wall that are open or partly open, for example "Bay 2-3: open, Bay
        /// 4-5: open to 1.2 m" for bays of elevation 0, open, open, 1.2, 1.2, 0. Inset side-wall
        /// bays are skipped but still counted, so the numbers keep their wall positions.
        /// Consecutive open bays merge, consecutive bays with the same positive elevation merge,
        /// and a bay at elevation 0 ends any run.
        /// </summary>
        private static string GetBayElevationsString(Wall wall, IUnitConverterProvider unitConverterProvider)
        {
            double elevationLast = 0;
            bool openLast = false;
            int startBayIndexLast = -1, endBayIndex = -1;
            int bayIndex = 0;
            List<string> ranges = new List<string>();
            foreach (Bay bay in wall.Bays)
            {
                SideWallBay sideWallBay = bay as SideWallBay;
                if (sideWallBay == null || !sideWallBay.IsInset)
                {
                    if (bay.IsOpen)
                    {
                        if (openLast)
                        {
                            endBayIndex = bayIndex;
                        }
                        else
                        {
                            // The pending run is written before a new open run starts.
                            // AddElevatedBayRangeString ignores a pending start of -1, so nothing
                            // is written when no run was open.
                            AddElevatedBayRangeString(openLast, elevationLast, startBayIndexLast, endBayIndex, ranges, unitConverterProvider);
                            openLast = true;
                            elevationLast = 0;
                            startBayIndexLast = bayIndex;
                            endBayIndex = bayIndex;
                        }
                    }
                    else
                    {
                        // An elevated bay merges only with a run of equal height. After an open
                        // run elevationLast is 0, so an elevated bay starts a new range.
                        if (bay.Elevation > 0)
                        {
                            // if current is the same as the last; sort of merge it with the last:
                            if (WW.Math.MathUtil.AreApproxEqual(bay.Elevation, elevationLast, ApproxTolerance))
                            {
                                endBayIndex = bayIndex;
                            }
                            else
                            {
                                AddElevatedBayRangeString(openLast, elevationLast, startBayIndexLast, endBayIndex, ranges, unitConverterProvider);
                                openLast = false;
                                elevationLast = bay.Elevation;
                                startBayIndexLast = bayIndex;
                                endBayIndex = bayIndex;
                            }
                        }
                        else
                        {
                            // A fully sheeted bay writes out and resets the pending run.
                            AddElevatedBayRangeString(openLast, elevationLast, startBayIndexLast, endBayIndex, ranges, unitConverterProvider);
                            openLast = false;
                            elevationLast = 0;
                            startBayIndexLast = -1;
                            endBayIndex = -1;
                        }
                    }
                }
                ++bayIndex;
            }
            // Writes out the run still pending at the end of the wall.
            AddElevatedBayRangeString(openLast, elevationLast, startBayIndexLast, endBayIndex, ranges, unitConverterProvider);
            string result = string.Empty;
            bool first = true;
            foreach (string range in ranges)
            {
                if (first)
                    first = false;
                else
                    result += ", ";
                result += range;
            }
            return result;
        }

        /// <summary>
        /// Formats one pending run with one-based bay numbers. A start index of -1 means nothing is
        /// pending, and nothing is added.
        /// </summary>
        private static void AddElevatedBayRangeString(bool isOpen, double elevation, int startBayIndex, int endBayIndex, List<string> bayRangeStrings, IUnitConverterProvider unitConverterProvider)
        {
            if (startBayIndex >= 0)
            {
                string bayRangeString = "Bay " + (startBayIndex + 1);
                if (endBayIndex > startBayIndex)
                    bayRangeString += "-" + (endBayIndex + 1);
                if (isOpen)
                    bayRangeString += ": open";
                else
                    bayRangeString += ": open to " + GetLengthString(elevation, unitConverterProvider);
                bayRangeStrings.Add(bayRangeString);
            }
        }

        /// <summary>
        /// Lists runs of consecutive parapet bays with equal height. For example, parapet flags F,
        /// T(1.0), T(1.0), T(2.0), F give "Bay 2-3: up to 1.0, Bay 4: up to 2.0" in converted
        /// units.
        /// </summary>
        public static string GetParapetHeightsString(Wall wall, IUnitConverterProvider unitConverterProvider)
        {
            double elevationLast = 0;
            bool closedLast = false;
            int startBayIndexLast = -1, endBayIndex = -1;
            int bayIndex = 0;
            List<string> ranges = new List<string>();
            foreach (Bay bay in wall.Bays)
            {
                // A bay extends the run only when both it and the previous bay are parapets of the
                // same height. Any other bay writes out the pending run and starts a new one,
                // which is dropped later if its bay is not a parapet.
                if (bay.IsParapet && closedLast && WW.Math.MathUtil.AreApproxEqual(bay.ParapetHeight, elevationLast, ApproxTolerance))
                {
                    endBayIndex = bayIndex;
                }
                else
                {
                    AddParapetBayRangeString(closedLast, elevationLast, startBayIndexLast, endBayIndex, ranges, unitConverterProvider);
                    closedLast = false;
                    elevationLast = bay.ParapetHeight;
                    startBayIndexLast = bayIndex;
                    endBayIndex = bayIndex;
                }
                // closedLast records whether the run just started or extended is a parapet; the
                // write-out step uses it to decide whether to print.
                closedLast = bay.IsParapet;
                ++bayIndex;
            }
            AddParapetBayRangeString(closedLast, elevationLast, startBayIndexLast, endBayIndex, ranges,
                                     unitConverterProvider);
            string result = string.Empty;
            bool first = true;
            foreach (string range in ranges)
            {
                if (first)
                    first = false;
                else
                    result += ", ";
                result += range;
            }
            return result;
        }

        /// <summary>
        /// Adds the one-based range only for parapet runs with a valid start index.
        /// </summary>
        private static void AddParapetBayRangeString(bool isParapet, double parapetHeight, int startBayIndex, int endBayIndex, List<string> bayRangeStrings, IUnitConverterProvider unitConverterProvider)
        {
            if (isParapet && startBayIndex >= 0)
            {
                string bayRangeString = "Bay " + (startBayIndex + 1);
                if (endBayIndex > startBayIndex)
                    bayRangeString += "-" + (endBayIndex + 1);
                bayRangeString += ": up to " + GetLengthString(parapetHeight, unitConverterProvider);
                bayRangeStrings.Add(bayRangeString);
            }
        }

        /// <summary>
        /// Formats a weight stored in kilograms through the weight converter, using en-US culture.
        /// </summary>
        private static string GetWeightString(double weightInKg, IUnitConverterProvider unitConverterProvider)
        {
            string result = unitConverterProvider.WeightUnitConverter.ToTargetUnitString(
                StringUtil.CultureInfoEnUs,
                weightInKg);
            return result;
        }

        /// <summary>
        /// Every length key goes through the short distance format; its input is in metres.
        /// </summary>
        private static string GetLengthString(double lengthInMeters, IUnitConverterProvider unitConverterProvider)
        {
            return unitConverterProvider.DistanceUnitConverter.ToTargetUnitShortString(lengthInMeters);
        }

        private static string GetAreaString(double areaInSquareMeters, IUnitConverterProvider unitConverterProvider)
        {
            return unitConverterProvider.AreaUnitConverter.ToTargetUnitString(areaInSquareMeters);
        }

        /// <summary>
        /// Converts km/h to mph and prints it with thousands separators and no decimals.
        /// </summary>
        private static string GetSpeedString(double speedInKmPerHour)
        {
            return (speedInKmPerHour*MilesPerKilometer).ToString("#,##0", StringUtil.CultureInfoEnUs);
        }

        /// <summary>
        /// Prints one decimal with en-US grouping. For example, 1,000 kg/m² gives 204.4.
        /// </summary>
        private static string GetLoadString(double loadInKgPerSqMeter)
        {
            return (loadInKgPerSqMeter * PoundsPerSqFootPerKgPerSqMeter).ToString("#,##0.0", StringUtil.CultureInfoEnUs);
        }

        /// <summary>
        /// The street line comes first when it is present, followed by city, state and ZIP.
        /// </summary>
        private static string GetStreetCityZip(Address address)
        {
            string s = string.Empty;
            if (!string.IsNullOrEmpty(address.AddressLine1))
            {
                s += address.AddressLine1;
            }
            s = GetCityStateZip(address, s);
            return s;
        }

        private static string GetCityStateZip(Address address, string s)
        {
            if (!string.IsNullOrEmpty(address.City))
            {
                if (s.Length > 0)
                    s += ", ";
                s += address.City;
            }
            if (!string.IsNullOrEmpty(address.State))
            {
                if (s.Length > 0)
                    s += ", ";
                s += address.State;
                if (!string.IsNullOrEmpty(address.ZipCode))
                {
                    s += " " + address.ZipCode;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(address.ZipCode))
                {
                    if (s.Length > 0)
                        s += ", ";
                    s += address.ZipCode;
                }
            }
            return s;
        }

        /// <summary>
        /// Precedence: a roof-only building or an open wall gives Open, then removed sheeting gives
        /// Removed, then any elevated bay gives Partial, and everything else is Sheeted.
        /// </summary>
        public static string GetSheetStatusString(Building building, Wall wall)
        {
            if (building.IsRoofOnly() || wall.IsOpen)
            {
                return "Open";
            }
            if (wall.RemoveSheeting)
            {
                return "Removed";
            }
            if (wall.HasElevatedBays())
            {
                return "Partial";
            }
            return "Sheeted";
        }

        /// <summary>
        /// The roof has only two states, Removed or Sheeted.
        /// </summary>
        public static string GetRoofSheetStatusString(Building building)
        {
            if (building.RemoveRoofSheeting)
            {
                return "Removed";
            }
            return "Sheeted";
        }

        /// <summary>
        /// One place for price formatting, so that every price key shares StringUtil's format.
        /// </summary>
        private static string GetPriceString(decimal price)
        {
            return StringUtil.GetPriceString(price);
        }

        /// <summary>
        /// Groups consecutive roof bays of equal effective width. For example, widths 6, 6, 6, 7.5
        /// give "3 x &lt;6&gt;, 1 x &lt;7.5&gt;" in drawing dimension text. Equal widths that are
        /// not adjacent form separate groups.
        /// </summary>
        private static string GetSideWallBaySpacingDescription(Building building, DrawingInfoContext drawingInfoContext)
        {
            string result = string.Empty;

            //Add a description for each group of bays with the same width:
            var bayWidthCounts = new List<Pair<double, int>>();
            Pair<double, int> bayWidthCount = null;
            foreach (var roofBay in building.RoofBays)
            {
                if (bayWidthCount == null)
                {
                    bayWidthCount = new Pair<double, int>(roofBay.EffectiveWidth, 1);
                    bayWidthCounts.Add(bayWidthCount);
                }
                else
                {
                    // Each width is compared with the width that opened the current group, not
                    // with the previous bay.
                    if (WW.Math.MathUtil.AreApproxEqual(bayWidthCount.First, roofBay.EffectiveWidth, ApproxTolerance))
                    {
                        ++(bayWidthCount.Second);
                    }
                    else
                    {
                        bayWidthCount = new Pair<double, int>(roofBay.EffectiveWidth, 1);
                        bayWidthCounts.Add(bayWidthCount);
                    }
                }
            }
            bool first = true;
            foreach (var bayWidthCnt in bayWidthCounts)
            {
                if (first)
                    first = false;
                else
                    result += ", ";
                string widthString = DxfDimension.GetLinearMeasurementText(drawingInfoContext.DimStyleOverrides,
                                                                           bayWidthCnt.First*
                                                                           drawingInfoContext.MeterToAutocadScaling);
                result += bayWidthCnt.Second + " x " + widthString;
            }
            return result;
        }

        /// <summary>
        /// Lists a wall's framed openings as "width x height" text. Inset side-wall bays are
        /// skipped. An end-wall bay with a wide opening contributes only that opening, with its
        /// clear height and wedge size, and its framed openings are not listed.
        /// </summary>
        private static string GetFramedOpeningsDescription(Wall wall, DrawingInfoContext context)
        {
            string result = string.Empty;
            foreach (Bay bay in wall.Bays)
            {
                var endWallBay = bay as EndWallBay;
                var sideWallBay = bay as SideWallBay;
                bool isInset = sideWallBay != null && sideWallBay.IsInset;
                if (!isInset)
                {
                    if (endWallBay != null && endWallBay.WideOpening != null)
                    {
                        if (result.Length > 0)
                            result += ", ";
                        WideOpening wideOpening = endWallBay.WideOpening;
                        result += DxfDimension.GetLinearMeasurementText(context.DimStyleOverrides,
                                                                        bay.EffectiveWidth*
                                                                        context.MeterToAutocadScaling) + " x " +
                                  DxfDimension.GetLinearMeasurementText(context.DimStyleOverrides,
                                                                        wideOpening.ClearOpeningHeight*
                                                                        context.MeterToAutocadScaling) +
                                  " (wedge: " +
                                  DxfDimension.GetLinearMeasurementText(context.DimStyleOverrides,
                                                                        wideOpening.WedgeSize*
                                                                        context.MeterToAutocadScaling) + ")";
                    }
                    else
                    {
                        foreach (FramedOpening framedOpening in bay.FramedOpenings)
                        {
                            if (result.Length > 0)
                                result += ", ";

                            // An opening with a sill of exactly 0 shows its top as the height. A
                            // raised opening shows Top minus SillHeight plus the sill; for
                            // example, a top of 3.0 and a sill of 1.0 give a height of 2.0 with
                            // "(sill: 1.0)".
                            if (framedOpening.SillHeight == 0.0)
                            {
                                result += DxfDimension.GetLinearMeasurementText(context.DimStyleOverrides,
                                                                                framedOpening.Width *
                                                                                context.MeterToAutocadScaling) + " x " +
                                          DxfDimension.GetLinearMeasurementText(context.DimStyleOverrides,
                                                                                framedOpening.Top *
                                                                                context.MeterToAutocadScaling);
                            }
                            else
                            {
                                result += DxfDimension.GetLinearMeasurementText(context.DimStyleOverrides,
                                                                                framedOpening.Width *
                                                                                context.MeterToAutocadScaling) + " x " +
                                          DxfDimension.GetLinearMeasurementText(context.DimStyleOverrides,
                                                                                (framedOpening.Top -
                                                                                 framedOpening.SillHeight) *
                                                                                context.MeterToAutocadScaling) +
                                          " (sill: " +
                                          DxfDimension.GetLinearMeasurementText(context.DimStyleOverrides,
                                                                                framedOpening.SillHeight *
                                                                                context.MeterToAutocadScaling) + ")";
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the three-letter wall code used in key names. A Side other than the four listed
        /// gives an empty prefix.
        /// </summary>
        public static string GetWallAbbreviation(Wall wall)
        {
            string varPrefix = string.Empty;
            switch (wall.Side)
            {
                case Side.Left:
                    varPrefix = "Lew";
                    break;
                case Side.Right:
                    varPrefix = "Rew";
                    break;
                case Side.Back:
                    varPrefix = "Bsw";
                    break;
                case Side.Front:
                    varPrefix = "Fsw";
                    break;
            }
            return varPrefix;
        }

        /// <summary>
        /// Slope is rise over run, and multiplying by 12 gives rise per 12. For example, 0.25 gives
        /// "3.0 : 12".
        /// </summary>
        public static string GetSlopeString(double slope)
        {
            return (slope*12).ToString("0.0", StringUtil.CultureInfoEnUs) + " : 12";
        }
    }
}
