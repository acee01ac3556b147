/*
 * Tests of the supplier lookup list on the DEMO block: each sets up rows with Sql, opens the page
 * or posts an event through the Screen helpers, and checks the page, with Code giving the shown
 * supplier and Field giving a form value. The last test calls the model's Search directly instead
 * of going through a page.
 */
using System.Text.RegularExpressions;
using Ixlelin.Framework;
using Ixlelin.Framework.Business;
using Ixlelin.UserPanel;
using Dot.StreamObject;
using Xunit;

namespace Ixlelin.Tests
{
    public class FindTests : Screen
    {
        /// <summary>
        /// Each list row carries a RETRIEVE;PICKUP event, as the row pattern in
        /// PickupOpensTheRowsSupplier shows, so this counts the rows listed; a page with no matches
        /// gives 0.
        /// </summary>
        static int ListRows(string page)
        {
            return Regex.Matches(page, "RETRIEVE;PICKUP").Count;
        }

        [Fact]
        public void LookupByAChosenColumnShowsTheFirstMatchAndNarrowsTheList()
        {
            Sql("UPDATE ZZSETTING SET SET_VALUE = 'NO' WHERE SET_CODE = 'ZZLOOKUP_ANY_COLUMN'");
            Assert.Contains("<option value=\"VENTPTM.VENTP_NAME01\">Supplier name</option>", Open("ZZLiveBlock", "DEMO"));
            string page = Post("DEMO", "RETRIEVE;LOOKUP", "VIEW", "", "A01", "", "Txt_Quick_Field", "VENTPTM.VENTP_NAME01", "Txt_Quick_Value", "Coast");
            // Only C03, Coastal Haulage, matches Coast by name, so it becomes the shown supplier
            // and the only list row.
            Assert.Equal("C03", Code(page));
            Assert.Equal(1, ListRows(page));
            // On the code column Coast matches nothing, so A01, posted as current, stays shown.
            Assert.Equal("A01", Code(Post("DEMO", "RETRIEVE;LOOKUP", "VIEW", "", "A01", "", "Txt_Quick_Field", "VENTPTM.VENTP_CODE", "Txt_Quick_Value", "Coast")));
        }

        [Fact]
        public void LookupByAnyColumnFindsANameAndNoMatchLeavesTheRecord()
        {
            string page = Post("DEMO", "RETRIEVE;LOOKUP", "VIEW", "", "A01", "", "Txt_Quick_Field", "ZZLOOKUP_ANY_COLUMN", "Txt_Quick_Value", "Blue");
            Assert.Equal("B02", Code(page));
            Assert.Equal(1, ListRows(page));
            page = Post("DEMO", "RETRIEVE;LOOKUP", "VIEW", "", "C03", "Coastal Haulage", "Txt_Quick_Field", "ZZLOOKUP_ANY_COLUMN", "Txt_Quick_Value", "Nothing");
            Assert.Equal("C03", Code(page));
            Assert.Equal(0, ListRows(page));
        }

        [Fact]
        public void PickupOpensTheRowsSupplier()
        {
            string page = Open("ZZLiveBlock", "DEMO");
            // Captures the third quoted argument of the pickup call on the row whose first cell is
            // C03, which is then posted back as ZZEventOpts.
            string pkData = Regex.Match(page, "RETRIEVE;PICKUP','VIEW','([^']*)'\\)\"><td>C03<").Groups[1].Value;
            page = Post("DEMO", "RETRIEVE;PICKUP", "VIEW", "", "A01", "", "ZZEventOpts", pkData);
            Assert.Equal("Coastal Haulage", Field(page, "Txt_VENTPTM_VENTP_NAME01"));
            Assert.Contains("class=\"marked\"><td>C03<", page);
        }

        [Fact]
        public void ActiveTabRestoresTheSearchAndTheRecord()
        {
            string page = Post("DEMO", "RETRIEVE;LOOKUP", "VIEW", "", "A01", "", "Txt_Quick_Field", "ZZLOOKUP_ANY_COLUMN", "Txt_Quick_Value", "Blue");
            // This post carries no supplier code, only the lookup page's ZZPanels value, so B02,
            // the typed value and the one-row list can only come back from ZZPanels.
            page = Post("DEMO", "RETRIEVE;ACTIVETAB", "VIEW", "", "", "", "ZZPanels", Field(page, "ZZPanels"));
            Assert.Equal("B02", Code(page));
            Assert.Equal("Blue", Field(page, "Txt_Quick_Value"));
            Assert.Equal(1, ListRows(page));

            // A lookup with no column chosen searches by code, and the tab brings back no column.
            page = Post("DEMO", "RETRIEVE;LOOKUP", "VIEW", "", "A01", "", "Txt_Quick_Value", "C0");
            // Of the three starting suppliers, A01, B02 and C03, only C03 matches C0.
            Assert.Equal("C03", Code(page));
            page = Post("DEMO", "RETRIEVE;ACTIVETAB", "VIEW", "", "", "", "ZZPanels", Field(page, "ZZPanels"));
            Assert.Equal("C0", Field(page, "Txt_Quick_Value"));
            Assert.Equal("ZZLOOKUP_ANY_COLUMN", Field(page, "Txt_Quick_Field"));
        }

        [Fact]
        public void TheListPagesAfterFifteenSuppliers()
        {
            // Adds 17 suppliers, M10 to M26, each with security code HQ, making 20 with the three
            // already there.
            for (int i = 10; i < 27; i++) Sql("INSERT INTO VENTPTM (VENTP_CODE, VENTP_NAME01, ZSECURITY_CODE1) VALUES ('M" + i + "', 'More " + i + "', 'HQ')");
            string page = Open("ZZLiveBlock", "DEMO");
            Assert.Equal(15, ListRows(page));
            Assert.Contains("Wxf_Page.value=2;", page);
            page = Post("DEMO", "RETRIEVE", "VIEW", "", "A01", "", "Wxf_Page", "2");
            // Page 2 holds the remaining 20 - 15 = 5 rows.
            Assert.Equal(5, ListRows(page));
            Assert.Contains("<td>M26</td>", page);
            page = Post("DEMO", "RETRIEVE;LOOKUP", "VIEW", "", "A01", "", "Wxf_Page", "2", "Txt_Quick_Field", "ZZLOOKUP_ANY_COLUMN", "Txt_Quick_Value", "M");
            // All 17 new suppliers match M, more than a page, yet 15 rows come back although page
            // 2 was posted, so a lookup lists from the first page.
            Assert.Equal(15, ListRows(page));
        }

        [Fact]
        public void SearchReturnsTheMatchingRowsWithTheirKeys()
        {
            XLiveManagement.getInstance().DbName = "ixlelin";
            UID02170AM model = new UID02170AM();
            model.Trans = new StreamContext("ixlelin");
            model.ZZLiveBlock = "DEMO";
            model.ZZLOGON_ID = "ADMIN";
            model.Initialize();
            XEventArgs args = new XEventArgs();
            args.Top = 10;
            // T1 names the column in the table.column form of the page's column choice; V1 is the
            // value to match.
            args.Data["T1"] = "VENTPTM.VENTP_NAME01";
            args.Data["V1"] = "Blue";
            Wxf rows = model.Search(args, new UID02170AE()).Wxf;
            Assert.Single(rows.Rows);
            Assert.Equal("B02", rows.Rows[0]["VENTP_CODE"]);
            // PK_DATA is the Base64 of the key column and its value, VENTP_CODE=B02.
            Assert.Equal(ZZGeneral.Base64Encoder("VENTP_CODE=B02"), rows.Rows[0]["PK_DATA"]);

            // More rows than ten: the statement's one row beyond Top is read too.
            for (int i = 10; i < 30; i++) Sql("INSERT INTO VENTPTM (VENTP_CODE, VENTP_NAME01, ZSECURITY_CODE1) VALUES ('M" + i + "', 'More " + i + "', 'HQ')");
            args.Top = 15;
            args.Data["V1"] = "More";
            // Twenty names now start with More; Top 15 brings back 16.
            Assert.Equal(16, model.Search(args, new UID02170AE()).Wxf.Rows.Count);
        }
    }
}
