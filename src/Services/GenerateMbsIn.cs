/*
 * Builds the text of an MBS.IN input file for a job and returns it UTF-8 encoded inside a
 * FileNode. The job is checked first. Values are then taken from its first building, customer,
 * site contact, job data and first quote price layer, with fallbacks when parts are missing. The
 * text is 623 newline-terminated records whose meaning comes only from their order, with job
 * values placed among many constant and blank records. writeLine emits each record,
 * AddressCityLine formats city lines and unitConv supplies the dimension formatter.
 */
using System;
using System.Text;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Presentation;

namespace ALTENOR.Services
{
    /// <summary>
    /// Has no fields; each call builds its text only from the passed job, the current time and
    /// freshly created UnitConverterProvider instances.
    /// </summary>
    public static class GenerateMbsIn 
    {
        /// <summary>
        /// The argument checks run inside MbsInContents, so a rejected job throws before any
        /// FileNode is created.
        /// </summary>
        public static FileNode GenerateFileNode(Job jobLoad)
        {
            // Encoding.UTF8.GetBytes writes no byte-order mark, and non-ASCII characters in names
            // or addresses take two to four bytes each, so the byte count can exceed the character
            // count.
            return new FileNode("MBS.IN", Encoding.UTF8.GetBytes(MbsInContents(jobLoad)));
        }

        /// <summary>
        /// Works in one pass: derived values are computed first, then records are appended in a
        /// fixed order with no labels, so a value is identified only by its position in the output.
        /// </summary>
        private static string MbsInContents(Job jobLoad)
        {
            // A null job, a null or empty Buildings list, or a null first entry or first Building
            // is rejected with an argument exception naming jobLoad; other missing parts fall back
            // to defaults further down.
            if (jobLoad == null) throw new ArgumentNullException("jobLoad");
            if (jobLoad.Buildings == null || jobLoad.Buildings.Count == 0)
                throw new ArgumentException("Job must contain at least one building.", "jobLoad");

            if (jobLoad.Buildings[0] == null || jobLoad.Buildings[0].Building == null)
                throw new ArgumentException("Job's first building and its Building property cannot be null.", "jobLoad");

            StringBuilder result = new StringBuilder();

            // Only the first building feeds the file; later entries in Buildings are never read by
            // this method.
            Building firstBuilding = jobLoad.Buildings[0].Building;

            // Width, Length and front wall eave height are each converted by the target-unit
            // formatter and joined as " W x L x H" with a leading space. FrontWall must be set on
            // the first building, since it is read without a check.
            string mainDimensions = string.Format(" {0} x {1} x {2}",
                unitConv.DistanceUnitConverter.ToTargetUnitShortString(firstBuilding.Width),
                unitConv.DistanceUnitConverter.ToTargetUnitShortString(firstBuilding.Length),
                unitConv.DistanceUnitConverter.ToTargetUnitShortString(
                    firstBuilding.FrontWall.EaveHeight));

            // Shipping address preference is the job data's delivery address, then the site
            // contact's address, else null; with null, records 8, 9, 36 and 66 become empty lines.
            Address shippingAddress = null;

            if (jobLoad.JobData != null && jobLoad.JobData.DeliveryAddress != null)
            {
                shippingAddress = jobLoad.JobData.DeliveryAddress;
            }
            else if (jobLoad.SitePerson != null && jobLoad.SitePerson.Address != null)
            {
                shippingAddress = jobLoad.SitePerson.Address;
            }

            // Customer display name: a non-empty CompanyName wins, otherwise FullName; with no
            // customer at all the placeholder "Unknown Customer" is used. Example: CompanyName ""
            // and FullName "A B" gives "A B".
            string customerName = "Unknown Customer";
            if (jobLoad.Customer != null)
            {
                if (!string.IsNullOrEmpty(jobLoad.Customer.CompanyName))
                {
                    customerName = jobLoad.Customer.CompanyName;
                }
                else
                {
                    // FullName may itself be null; StringBuilder.Append writes nothing for a null
                    // string, so record 4 would then be an empty line.
                    customerName = jobLoad.Customer.FullName;
                }
            }
            // The order of checks decides the code. Primary Gray or GrayPrimed gives "2", primary
            // Galvanized gives "3", and only after that does a galvanized secondary give "4";
            // anything else gives "1". Example: primary Gray with galvanized secondary frames
            // still gives "2", because the primary test comes first.
            string colorCode;
            if (firstBuilding.PrimaryFramesColor == FrameColor.Gray || firstBuilding.PrimaryFramesColor == FrameColor.GrayPrimed)
            {
                colorCode = "2";
            }
            else if (firstBuilding.PrimaryFramesColor == FrameColor.Galvanized)
            {
                colorCode = "3";
            }
            else if (firstBuilding.SecondaryFramesColor == FrameColor.Galvanized)
            {
                colorCode = "4";
            }
            else
            {
                colorCode = "1";
            }

            // Set apart from colorCode: "2" whenever secondary frames are Galvanized, else "1".
            // Example: primary and secondary both Galvanized gives colorCode "3" and
            // secondaryFrames "2".
            string secondaryFrames = "1";

            if (firstBuilding.SecondaryFramesColor == FrameColor.Galvanized)
            {
                secondaryFrames = "2";
            }

            // A zero or negative purlin spacing falls back to 12. It is later written with two
            // decimals in the current culture, so 0 becomes "12.00" and 5 becomes "5.00".
            double purlinSpacing = firstBuilding.PurlinSpacing > 0 ? firstBuilding.PurlinSpacing : 12;
            // Only the first price layer's BuildingShipping is used, formatted with two decimals
            // (250 gives "250.00"). With no quote, null layers or an empty list the value stays
            // "0.00".
            string shippingFreightCost = "0.00";
            if (jobLoad.JobQuote != null && jobLoad.JobQuote.JobPricesLayers != null && jobLoad.JobQuote.JobPricesLayers.Count > 0)
            {
                shippingFreightCost = jobLoad.JobQuote.JobPricesLayers[0].BuildingShipping.ToString("0.00");
            }

            // Written as record 88; it is an empty string for every job.
            string comments = "";

            // Drawing flags start at "0", and the certification branch below may set some of them
            // to "3". They land at records 52, 53, 54, 57, 58, 59, 67, 68 and 69.
            string approvalDrawingsWithCalculations = "0";
            string approvalDrawingsFullSet = "0";
            string approvalDrawingSealOnly = "0";
            string approvalDrawingsNone = "0";
            string certifiedDrawingsPrint = "0";
            string certifiedDrawingsDirect = "0";
            string certifiedDrawingsToCustomer = "0";
            string structuralFlag = "0";
            string uncertifiedDrawings = "0";
            // CertifiedWithDesignCalculation sets the calculation approval flag and the three
            // certified flags (records 52, 58, 59, 67). Certified sets only the three certified
            // flags. Every other value sets only the uncertified flag (record 69). The flags at
            // records 53, 54, 57 and 68 stay "0" in all branches.
            if (jobLoad.DrawingCertification == DrawingCertification.CertifiedWithDesignCalculation)
            {
                approvalDrawingsWithCalculations = "3";
                certifiedDrawingsPrint = "3";
                certifiedDrawingsDirect = "3";
                certifiedDrawingsToCustomer = "3";
            }
            else if (jobLoad.DrawingCertification == DrawingCertification.Certified)
            {
                certifiedDrawingsPrint = "3";
                certifiedDrawingsDirect = "3";
                certifiedDrawingsToCustomer = "3";
            }
            else
            {
                uncertifiedDrawings = "3";
            }


            // Output starts here. Each writeLine call is one record, and its trailing number is
            // the 1-based position, so inserting or deleting a call shifts every later record.
            // Records 1 to 3 are a fixed header that is the same for every job.
            writeLine(result, "Northwind Fabricators"); // 1
            writeLine(result, "100 Example Road"); // 2
            writeLine(result, "Lakeview Texas 75001"); // 3
            // Record 4 is the customer display name chosen above.
            writeLine(result, customerName); // 4
            // The null-conditional chain with ?? "" turns a missing customer or address into an
            // empty record instead of an exception, so the record count never changes. The same
            // local is reused at records 71 and 100.
            var customerAddressLine1 = jobLoad.Customer?.Address?.AddressLine1 ?? ""; writeLine(result, customerAddressLine1); // 5
            // The "City, State Zip" line is reused at records 72 and 101, so all three copies
            // always match.
            var customerCityLine = jobLoad.Customer?.Address != null ? AddressCityLine(jobLoad.Customer.Address) : ""; writeLine(result, customerCityLine); // 6
            var projectName = jobLoad.ProjectName ?? ""; writeLine(result, projectName); // 7
            // Records 8 and 9 use the shipping address picked earlier; with no delivery or site
            // address both are empty lines.
            var shippingAddressLine1 = shippingAddress?.AddressLine1 ?? ""; writeLine(result, shippingAddressLine1); // 8
            var shippingCityLine = shippingAddress != null ? AddressCityLine(shippingAddress) : ""; writeLine(result, shippingCityLine); // 9
            // JobNumber is written as is; a null number gives an empty record rather than an
            // exception.
            writeLine(result, jobLoad.JobNumber); // 10
            writeLine(result, "DES"); // 11
            writeLine(result, "JJ/MM"); // 12
            // Record 13 is the dimension string built above, leading space included.
            writeLine(result, mainDimensions); // 13
            writeLine(result, "JJ/MM");  // 14
            writeLine(result, "DET"); // 15
            // Records 16 and 82 both come from HasSheetNotch, so they always change together.
            writeLine(result, StringUtil.GetYNString(firstBuilding.HasSheetNotch)); // 16
            // An empty string and a single space are different records: "" writes only the
            // newline, while " " writes a space before it, and the file keeps that difference.
            writeLine(result, ""); // 17
            writeLine(result, " "); // 18
            writeLine(result, " "); // 19
            writeLine(result, "N"); // 20
            writeLine(result, " "); // 21
            writeLine(result, " "); // 22
            writeLine(result, " "); // 23
            writeLine(result, " "); // 24
            writeLine(result, " "); // 25
            writeLine(result, " "); // 26
            writeLine(result, " "); // 27
            writeLine(result, " "); // 28
            writeLine(result, " "); // 29
            writeLine(result, "2"); // 30
            writeLine(result, "N"); // 31
            writeLine(result, ""); // 32
            writeLine(result, "W"); // 33
            writeLine(result, "Y"); // 34
            writeLine(result, " "); // 35
            // County of the shipping address, empty when no shipping address was found.
            var shippingCounty = shippingAddress?.County ?? ""; writeLine(result, shippingCounty); // 36
            writeLine(result, ""); // 37
            writeLine(result, "5"); // 38
            // Email here, and later mobile phone, phone text, full name, fax and site contact
            // phone, all follow the same pattern: a missing object or value becomes an empty line.
            var customerEmail = jobLoad.Customer?.Email ?? ""; writeLine(result, customerEmail); // 39
            writeLine(result, "II"); // 40
            writeLine(result, " "); // 41
            var customerMobilePhone = jobLoad.Customer?.MobilePhone ?? ""; writeLine(result, customerMobilePhone); // 42
            // Frame color code from the ordered checks above.
            writeLine(result, colorCode); // 43
            writeLine(result, " "); // 44
            writeLine(result, "N"); // 45
            writeLine(result, "N"); // 46
            writeLine(result, ""); // 47
            writeLine(result, "Freight"); // 48
            writeLine(result, ""); // 49
            writeLine(result, ""); // 50
            writeLine(result, "0"); // 51
            writeLine(result, approvalDrawingsWithCalculations); // 52
            writeLine(result, approvalDrawingsFullSet); // 53
            writeLine(result, approvalDrawingSealOnly); // 54
            // Revision is written through its own ToString, so its text follows the Revision
            // type's formatting.
            writeLine(result, jobLoad.Revision.ToString()); // 55
            // The sales person's name is written here and again at record 65 from the same local;
            // it is empty when SalesPerson is null.
            var salesPersonName = jobLoad.SalesPerson?.FullName ?? ""; writeLine(result, salesPersonName); // 56
            writeLine(result, approvalDrawingsNone); // 57
            writeLine(result, certifiedDrawingsPrint); // 58
            writeLine(result, certifiedDrawingsDirect); // 59
            writeLine(result, "N"); // 60
            writeLine(result, " "); // 61
            writeLine(result, " "); // 62
            writeLine(result, " "); // 63
            writeLine(result, "N"); // 64
            writeLine(result, salesPersonName); // 65
            var shippingCountry = shippingAddress?.Country ?? ""; writeLine(result, shippingCountry); // 66
            // Records 67 to 69 are the customer certified flag, a flag that is always "0", and the
            // uncertified flag; for any job exactly one of records 67 and 69 is "3".
            writeLine(result, certifiedDrawingsToCustomer); // 67
            writeLine(result, structuralFlag); // 68
            writeLine(result, uncertifiedDrawings); // 69
            writeLine(result, "@"); // 70
            // The customer address line and city line repeat here as records 71 and 72.
            writeLine(result, customerAddressLine1); // 71
            writeLine(result, customerCityLine); // 72
            var customerPhoneText = jobLoad.Customer?.PhoneText ?? ""; writeLine(result, customerPhoneText); // 73
            // Record 74 is always the customer's FullName, even when record 4 shows the company
            // name. Example: CompanyName "X Ltd" with FullName "A B" gives "X Ltd" at record 4 and
            // "A B" at record 74.
            var customerFullName = jobLoad.Customer?.FullName ?? ""; writeLine(result, customerFullName); // 74
            var customerFax = jobLoad.Customer?.Fax ?? ""; writeLine(result, customerFax); // 75
            // Record 76 is a constant; record 77 is the freight cost from the first price layer.
            writeLine(result, "30.00"); // 76
            writeLine(result, shippingFreightCost); // 77
            writeLine(result, " "); // 78
            writeLine(result, ""); // 79
            writeLine(result, " "); // 80
            writeLine(result, " "); // 81
            // Record 82 is "1.5" when the building has a sheet notch, else "0".
            writeLine(result, firstBuilding.HasSheetNotch ? "1.5" : "0"); // 82
            writeLine(result, "12"); // 83
            writeLine(result, " "); // 84
            writeLine(result, " "); // 85
            writeLine(result, " "); // 86
            writeLine(result, "8.5"); // 87
            writeLine(result, comments); // 88
            writeLine(result, "0.00"); // 89
            writeLine(result, ""); // 90
            writeLine(result, " "); // 91
            // Purlin spacing with two decimals, already replaced by 12 when it was not positive.
            writeLine(result, purlinSpacing.ToString("0.00")); // 92
            writeLine(result, "N"); // 93
            writeLine(result, " "); // 94
            writeLine(result, " "); // 95
            writeLine(result, " "); // 96
            writeLine(result, " "); // 97
            writeLine(result, " "); // 98
            writeLine(result, " "); // 99
            // Third copy of the customer address and city lines, as records 100 and 101.
            writeLine(result, customerAddressLine1); // 100
            writeLine(result, customerCityLine); // 101
            // Site contact phone, empty when SitePerson is null or has no phone.
            var sitePersonPhone = jobLoad.SitePerson?.Phone ?? ""; writeLine(result, sitePersonPhone); // 102
            // Records 103 to 145 are single-space placeholders.
            writeLine(result, " "); // 103
            writeLine(result, " "); // 104
            writeLine(result, " "); // 105
            writeLine(result, " "); // 106
            writeLine(result, " "); // 107
            writeLine(result, " "); // 108
            writeLine(result, " "); // 109
            writeLine(result, " "); // 110
            writeLine(result, " "); // 111
            writeLine(result, " "); // 112
            writeLine(result, " "); // 113
            writeLine(result, " "); // 114
            writeLine(result, " "); // 115
            writeLine(result, " "); // 116
            writeLine(result, " "); // 117
            writeLine(result, " "); // 118
            writeLine(result, " "); // 119
            writeLine(result, " "); // 120
            writeLine(result, " "); // 121
            writeLine(result, " "); // 122
            writeLine(result, " "); // 123
            writeLine(result, " "); // 124
            writeLine(result, " "); // 125
            writeLine(result, " "); // 126
            writeLine(result, " "); // 127
            writeLine(result, " "); // 128
            writeLine(result, " "); // 129
            writeLine(result, " "); // 130
            writeLine(result, " "); // 131
            writeLine(result, " "); // 132
            writeLine(result, " "); // 133
            writeLine(result, " "); // 134
            writeLine(result, " "); // 135
            writeLine(result, " "); // 136
            writeLine(result, " "); // 137
            writeLine(result, " "); // 138
            writeLine(result, " "); // 139
            writeLine(result, " "); // 140
            writeLine(result, " "); // 141
            writeLine(result, " "); // 142
            writeLine(result, " "); // 143
            writeLine(result, " "); // 144
            writeLine(result, " "); // 145
            // Record 146 is the secondary frames code: "2" for galvanized secondary frames, "1"
            // otherwise.
            writeLine(result, secondaryFrames); // 146
            writeLine(result, " "); // 147
            writeLine(result, " "); // 148
            writeLine(result, " "); // 149
            writeLine(result, " "); // 150
            writeLine(result, " "); // 151
            writeLine(result, " "); // 152
            writeLine(result, " "); // 153
            writeLine(result, " "); // 154
            writeLine(result, " "); // 155
            writeLine(result, "Y"); // 156
            writeLine(result, " "); // 157
            writeLine(result, "Y"); // 158
            writeLine(result, "Y"); // 159
            // Records 160 to 165 are constant zeros.
            writeLine(result, "0"); // 160
            writeLine(result, "0"); // 161
            writeLine(result, "0"); // 162
            writeLine(result, "0"); // 163
            writeLine(result, "0"); // 164
            writeLine(result, "0"); // 165
            writeLine(result, " "); // 166
            writeLine(result, " "); // 167
            writeLine(result, " "); // 168
            writeLine(result, " "); // 169
            writeLine(result, " "); // 170
            writeLine(result, " "); // 171
            writeLine(result, " "); // 172
            writeLine(result, " "); // 173
            writeLine(result, " "); // 174
            writeLine(result, " "); // 175
            writeLine(result, " "); // 176
            writeLine(result, " "); // 177

            // Record 178 is this fixed label text for every job, whatever the certification value.
            writeLine(result, "Approval Drawings with Engineer's Seal"); // 178

            writeLine(result, " "); // 179
            writeLine(result, " "); // 180
            writeLine(result, " "); // 181
            writeLine(result, " "); // 182
            writeLine(result, " "); // 183
            writeLine(result, " "); // 184
            writeLine(result, " "); // 185
            writeLine(result, " "); // 186
            writeLine(result, " "); // 187
            writeLine(result, " "); // 188
            writeLine(result, " "); // 189
            writeLine(result, " "); // 190
            writeLine(result, " "); // 191
            writeLine(result, " "); // 192
            writeLine(result, " "); // 193
            writeLine(result, " "); // 194
            writeLine(result, " "); // 195
            writeLine(result, " "); // 196
            writeLine(result, " "); // 197
            writeLine(result, " "); // 198
            writeLine(result, " "); // 199
            // Record 200 is the local time at generation in the current culture's general short
            // format ("g"). It changes with each run and with the machine's culture, so two files
            // for the same job are not byte-identical.
            writeLine(result, DateTime.Now.ToString("g")); // 200
            writeLine(result, " "); // 201
            writeLine(result, " "); // 202
            writeLine(result, " "); // 203
            writeLine(result, " "); // 204
            writeLine(result, " "); // 205
            writeLine(result, "N"); // 206
            writeLine(result, " "); // 207
            // Records 208 to 210 and again 217 to 219 hold fixed locality, state and postal values
            // that do not depend on the job.
            writeLine(result, "LAKEVIEW"); // 208
            writeLine(result, "TX"); // 209
            writeLine(result, "75001"); // 210
            writeLine(result, " "); // 211
            writeLine(result, " "); // 212
            writeLine(result, " "); // 213
            writeLine(result, " "); // 214
            writeLine(result, " "); // 215
            writeLine(result, " "); // 216
            writeLine(result, "LAKEVIEW"); // 217
            writeLine(result, "TX"); // 218
            writeLine(result, "75001"); // 219
            writeLine(result, "N"); // 220
            writeLine(result, "N"); // 221
            writeLine(result, "N"); // 222
            writeLine(result, "Y"); // 223
            writeLine(result, " "); // 224
            writeLine(result, " "); // 225
            writeLine(result, " "); // 226
            writeLine(result, " "); // 227
            writeLine(result, " "); // 228
            writeLine(result, " "); // 229
            writeLine(result, " "); // 230
            writeLine(result, " "); // 231
            writeLine(result, " "); // 232
            writeLine(result, " "); // 233
            writeLine(result, " "); // 234
            writeLine(result, " "); // 235
            writeLine(result, " "); // 236
            writeLine(result, " "); // 237
            writeLine(result, " "); // 238
            writeLine(result, " "); // 239
            writeLine(result, " "); // 240
            writeLine(result, " "); // 241
            writeLine(result, " "); // 242
            writeLine(result, " "); // 243
            writeLine(result, " "); // 244
            writeLine(result, " "); // 245
            writeLine(result, " "); // 246
            writeLine(result, " "); // 247
            writeLine(result, " "); // 248
            writeLine(result, " "); // 249
            writeLine(result, " "); // 250
            writeLine(result, " "); // 251
            writeLine(result, " "); // 252
            writeLine(result, " "); // 253
            writeLine(result, " "); // 254
            writeLine(result, " "); // 255
            writeLine(result, " "); // 256
            writeLine(result, " "); // 257
            writeLine(result, " "); // 258
            writeLine(result, " "); // 259
            writeLine(result, " "); // 260
            writeLine(result, " "); // 261
            writeLine(result, " "); // 262
            writeLine(result, " "); // 263
            writeLine(result, " "); // 264
            writeLine(result, " "); // 265
            writeLine(result, " "); // 266
            writeLine(result, " "); // 267
            writeLine(result, " "); // 268
            writeLine(result, " "); // 269
            writeLine(result, " "); // 270
            writeLine(result, " "); // 271
            writeLine(result, " "); // 272
            writeLine(result, " "); // 273
            writeLine(result, " "); // 274
            writeLine(result, " "); // 275
            writeLine(result, " "); // 276
            writeLine(result, " "); // 277
            writeLine(result, " "); // 278
            writeLine(result, " "); // 279
            writeLine(result, " "); // 280
            writeLine(result, " "); // 281
            writeLine(result, " "); // 282
            writeLine(result, " "); // 283
            writeLine(result, " "); // 284
            writeLine(result, " "); // 285
            writeLine(result, " "); // 286
            writeLine(result, " "); // 287
            writeLine(result, " "); // 288
            writeLine(result, " "); // 289


            // Records 290 and 291 are the last non-blank values; records 292 to 622 are all single
            // spaces.
            writeLine(result, "N"); // 290
            writeLine(result, "N"); // 291

            writeLine(result, " "); // 292
            writeLine(result, " "); // 293
            writeLine(result, " "); // 294
            writeLine(result, " "); // 295
            writeLine(result, " "); // 296
            writeLine(result, " "); // 297
            writeLine(result, " "); // 298
            writeLine(result, " "); // 299
            writeLine(result, " "); // 300
            writeLine(result, " "); // 301
            writeLine(result, " "); // 302
            writeLine(result, " "); // 303
            writeLine(result, " "); // 304
            writeLine(result, " "); // 305
            writeLine(result, " "); // 306
            writeLine(result, " "); // 307
            writeLine(result, " "); // 308
            writeLine(result, " "); // 309
            writeLine(result, " "); // 310
            writeLine(result, " "); // 311
            writeLine(result, " "); // 312
            writeLine(result, " "); // 313
            writeLine(result, " "); // 314
            writeLine(result, " "); // 315
            writeLine(result, " "); // 316
            writeLine(result, " "); // 317
            writeLine(result, " "); // 318
            writeLine(result, " "); // 319
            writeLine(result, " "); // 320
            writeLine(result, " "); // 321
            writeLine(result, " "); // 322
            writeLine(result, " "); // 323
            writeLine(result, " "); // 324
            writeLine(result, " "); // 325
            writeLine(result, " "); // 326
            writeLine(result, " "); // 327
            writeLine(result, " "); // 328
            writeLine(result, " "); // 329
            writeLine(result, " "); // 330
            writeLine(result, " "); // 331
            writeLine(result, " "); // 332
            writeLine(result, " "); // 333
            writeLine(result, " "); // 334
            writeLine(result, " "); // 335
            writeLine(result, " "); // 336
            writeLine(result, " "); // 337
            writeLine(result, " "); // 338
            writeLine(result, " "); // 339
            writeLine(result, " "); // 340
            writeLine(result, " "); // 341
            writeLine(result, " "); // 342
            writeLine(result, " "); // 343
            writeLine(result, " "); // 344
            writeLine(result, " "); // 345
            writeLine(result, " "); // 346
            writeLine(result, " "); // 347
            writeLine(result, " "); // 348
            writeLine(result, " "); // 349
            writeLine(result, " "); // 350
            writeLine(result, " "); // 351
            writeLine(result, " "); // 352
            writeLine(result, " "); // 353
            writeLine(result, " "); // 354
            writeLine(result, " "); // 355
            writeLine(result, " "); // 356
            writeLine(result, " "); // 357
            writeLine(result, " "); // 358
            writeLine(result, " "); // 359
            writeLine(result, " "); // 360
            writeLine(result, " "); // 361
            writeLine(result, " "); // 362
            writeLine(result, " "); // 363
            writeLine(result, " "); // 364
            writeLine(result, " "); // 365
            writeLine(result, " "); // 366
            writeLine(result, " "); // 367
            writeLine(result, " "); // 368
            writeLine(result, " "); // 369
            writeLine(result, " "); // 370
            writeLine(result, " "); // 371
            writeLine(result, " "); // 372
            writeLine(result, " "); // 373
            writeLine(result, " "); // 374
            writeLine(result, " "); // 375
            writeLine(result, " "); // 376
            writeLine(result, " "); // 377
            writeLine(result, " "); // 378
            writeLine(result, " "); // 379
            writeLine(result, " "); // 380
            writeLine(result, " "); // 381
            writeLine(result, " "); // 382
            writeLine(result, " "); // 383
            writeLine(result, " "); // 384
            writeLine(result, " "); // 385
            writeLine(result, " "); // 386
            writeLine(result, " "); // 387
            writeLine(result, " "); // 388
            writeLine(result, " "); // 389
            writeLine(result, " "); // 390
            writeLine(result, " "); // 391
            writeLine(result, " "); // 392
            writeLine(result, " "); // 393
            writeLine(result, " "); // 394
            writeLine(result, " "); // 395
            writeLine(result, " "); // 396
            writeLine(result, " "); // 397
            writeLine(result, " "); // 398
            writeLine(result, " "); // 399
            writeLine(result, " "); // 400
            writeLine(result, " "); // 401
            writeLine(result, " "); // 402
            writeLine(result, " "); // 403
            writeLine(result, " "); // 404
            writeLine(result, " "); // 405
            writeLine(result, " "); // 406
            writeLine(result, " "); // 407
            writeLine(result, " "); // 408
            writeLine(result, " "); // 409
            writeLine(result, " "); // 410
            writeLine(result, " "); // 411
            writeLine(result, " "); // 412
            writeLine(result, " "); // 413
            writeLine(result, " "); // 414
            writeLine(result, " "); // 415
            writeLine(result, " "); // 416
            writeLine(result, " "); // 417
            writeLine(result, " "); // 418
            writeLine(result, " "); // 419
            writeLine(result, " "); // 420
            writeLine(result, " "); // 421
            writeLine(result, " "); // 422
            writeLine(result, " "); // 423
            writeLine(result, " "); // 424
            writeLine(result, " "); // 425
            writeLine(result, " "); // 426
            writeLine(result, " "); // 427
            writeLine(result, " "); // 428
            writeLine(result, " "); // 429
            writeLine(result, " "); // 430
            writeLine(result, " "); // 431
            writeLine(result, " "); // 432
            writeLine(result, " "); // 433
            writeLine(result, " "); // 434
            writeLine(result, " "); // 435
            writeLine(result, " "); // 436
            writeLine(result, " "); // 437
            writeLine(result, " "); // 438
            writeLine(result, " "); // 439
            writeLine(result, " "); // 440
            writeLine(result, " "); // 441
            writeLine(result, " "); // 442
            writeLine(result, " "); // 443
            writeLine(result, " "); // 444
            writeLine(result, " "); // 445
            writeLine(result, " "); // 446
            writeLine(result, " "); // 447
            writeLine(result, " "); // 448
            writeLine(result, " "); // 449
            writeLine(result, " "); // 450
            writeLine(result, " "); // 451
            writeLine(result, " "); // 452
            writeLine(result, " "); // 453
            writeLine(result, " "); // 454
            writeLine(result, " "); // 455
            writeLine(result, " "); // 456
            writeLine(result, " "); // 457
            writeLine(result, " "); // 458
            writeLine(result, " "); // 459
            writeLine(result, " "); // 460
            writeLine(result, " "); // 461
            writeLine(result, " "); // 462
            writeLine(result, " "); // 463
            writeLine(result, " "); // 464
            writeLine(result, " "); // 465
            writeLine(result, " "); // 466
            writeLine(result, " "); // 467
            writeLine(result, " "); // 468
            writeLine(result, " "); // 469
            writeLine(result, " "); // 470
            writeLine(result, " "); // 471
            writeLine(result, " "); // 472
            writeLine(result, " "); // 473
            writeLine(result, " "); // 474
            writeLine(result, " "); // 475
            writeLine(result, " "); // 476
            writeLine(result, " "); // 477
            writeLine(result, " "); // 478
            writeLine(result, " "); // 479
            writeLine(result, " "); // 480
            writeLine(result, " "); // 481
            writeLine(result, " "); // 482
            writeLine(result, " "); // 483
            writeLine(result, " "); // 484
            writeLine(result, " "); // 485
            writeLine(result, " "); // 486
            writeLine(result, " "); // 487
            writeLine(result, " "); // 488
            writeLine(result, " "); // 489
            writeLine(result, " "); // 490
            writeLine(result, " "); // 491
            writeLine(result, " "); // 492
            writeLine(result, " "); // 493
            writeLine(result, " "); // 494
            writeLine(result, " "); // 495
            writeLine(result, " "); // 496
            writeLine(result, " "); // 497
            writeLine(result, " "); // 498
            writeLine(result, " "); // 499
            writeLine(result, " "); // 500
            writeLine(result, " "); // 501
            writeLine(result, " "); // 502
            writeLine(result, " "); // 503
            writeLine(result, " "); // 504
            writeLine(result, " "); // 505
            writeLine(result, " "); // 506
            writeLine(result, " "); // 507
            writeLine(result, " "); // 508
            writeLine(result, " "); // 509
            writeLine(result, " "); // 510
            writeLine(result, " "); // 511
            writeLine(result, " "); // 512
            writeLine(result, " "); // 513
            writeLine(result, " "); // 514
            writeLine(result, " "); // 515
            writeLine(result, " "); // 516
            writeLine(result, " "); // 517
            writeLine(result, " "); // 518
            writeLine(result, " "); // 519
            writeLine(result, " "); // 520
            writeLine(result, " "); // 521
            writeLine(result, " "); // 522
            writeLine(result, " "); // 523
            writeLine(result, " "); // 524
            writeLine(result, " "); // 525
            writeLine(result, " "); // 526
            writeLine(result, " "); // 527
            writeLine(result, " "); // 528
            writeLine(result, " "); // 529
            writeLine(result, " "); // 530
            writeLine(result, " "); // 531
            writeLine(result, " "); // 532
            writeLine(result, " "); // 533
            writeLine(result, " "); // 534
            writeLine(result, " "); // 535
            writeLine(result, " "); // 536
            writeLine(result, " "); // 537
            writeLine(result, " "); // 538
            writeLine(result, " "); // 539
            writeLine(result, " "); // 540
            writeLine(result, " "); // 541
            writeLine(result, " "); // 542
            writeLine(result, " "); // 543
            writeLine(result, " "); // 544
            writeLine(result, " "); // 545
            writeLine(result, " "); // 546
            writeLine(result, " "); // 547
            writeLine(result, " "); // 548
            writeLine(result, " "); // 549
            writeLine(result, " "); // 550
            writeLine(result, " "); // 551
            writeLine(result, " "); // 552
            writeLine(result, " "); // 553
            writeLine(result, " "); // 554
            writeLine(result, " "); // 555
            writeLine(result, " "); // 556
            writeLine(result, " "); // 557
            writeLine(result, " "); // 558
            writeLine(result, " "); // 559
            writeLine(result, " "); // 560
            writeLine(result, " "); // 561
            writeLine(result, " "); // 562
            writeLine(result, " "); // 563
            writeLine(result, " "); // 564
            writeLine(result, " "); // 565
            writeLine(result, " "); // 566
            writeLine(result, " "); // 567
            writeLine(result, " "); // 568
            writeLine(result, " "); // 569
            writeLine(result, " "); // 570
            writeLine(result, " "); // 571
            writeLine(result, " "); // 572
            writeLine(result, " "); // 573
            writeLine(result, " "); // 574
            writeLine(result, " "); // 575
            writeLine(result, " "); // 576
            writeLine(result, " "); // 577
            writeLine(result, " "); // 578
            writeLine(result, " "); // 579
            writeLine(result, " "); // 580
            writeLine(result, " "); // 581
            writeLine(result, " "); // 582
            writeLine(result, " "); // 583
            writeLine(result, " "); // 584
            writeLine(result, " "); // 585
            writeLine(result, " "); // 586
            writeLine(result, " "); // 587
            writeLine(result, " "); // 588
            writeLine(result, " "); // 589
            writeLine(result, " "); // 590
            writeLine(result, " "); // 591
            writeLine(result, " "); // 592
            writeLine(result, " "); // 593
            writeLine(result, " "); // 594
            writeLine(result, " "); // 595
            writeLine(result, " "); // 596
            writeLine(result, " "); // 597
            writeLine(result, " "); // 598
            writeLine(result, " "); // 599
            writeLine(result, " "); // 600
            writeLine(result, " "); // 601
            writeLine(result, " "); // 602
            writeLine(result, " "); // 603
            writeLine(result, " "); // 604
            writeLine(result, " "); // 605
            writeLine(result, " "); // 606
            writeLine(result, " "); // 607
            writeLine(result, " "); // 608
            writeLine(result, " "); // 609
            writeLine(result, " "); // 610
            writeLine(result, " "); // 611
            writeLine(result, " "); // 612
            writeLine(result, " "); // 613
            writeLine(result, " "); // 614
            writeLine(result, " "); // 615
            writeLine(result, " "); // 616
            writeLine(result, " "); // 617
            writeLine(result, " "); // 618
            writeLine(result, " "); // 619
            writeLine(result, " "); // 620
            writeLine(result, " "); // 621
            writeLine(result, " "); // 622
            // The final record, 623, is empty, so the text ends with a space record and then a
            // bare newline.
            writeLine(result, ""); // 623
            
            // Every record, the last one included, ends with Environment.NewLine.
            return result.ToString();
        }

        /// <summary>
        /// Appends one record: the value (nothing for null) followed by Environment.NewLine, which
        /// is CRLF on Windows and LF on other platforms, so line endings follow the host.
        /// </summary>
        private static void writeLine(StringBuilder result, string value)
        {
            result.Append(value);
            result.Append(Environment.NewLine);
        }

        /// <summary>
        /// Formats "City, State Zip". Example: City "Austin", State "TX", ZipCode "78701" gives
        /// "Austin, TX 78701". Null parts become empty, so a missing state gives "Austin,  78701";
        /// address must be non-null, which both callers check first.
        /// </summary>
        private static string AddressCityLine(Address address)
        {
            return string.Format("{0}, {1} {2}", address.City, address.State, address.ZipCode);
        }

        /// <summary>
        /// Each read creates a new UnitConverterProvider, so building mainDimensions creates three
        /// of them.
        /// </summary>
        private static UnitConverterProvider unitConv
        {
            get { return new UnitConverterProvider(); }
        }
    }
}
