/*
 * Tests of how the UID02170A form is drawn from extra ZZCDF fields, a ZZXDEPEND row and the block
 * the page is opened with; each inserts rows with Sql, then opens or posts and matches exact HTML
 * fragments.
 */
using Xunit;

namespace Ixlelin.Tests
{
    public class FormTests : Screen
    {
        [Fact]
        public void CustomFieldsRenderAsTheirControlsInTheirPlaces()
        {
            // Type letters D, L, N and C come out as date, checkbox, number and text inputs, and
            // the lengths 10 and 20 as maxlength; only RATE, with NO where the others have YES,
            // gets a star; ACTIVE's caption key takes Active from ZZCAPTION in place of Unused.
            Sql("INSERT INTO ZZCDF VALUES ('UID02170A', 'DUE', 'D', 10, 0, 'ADDNEW,UPDATE', 'YES', '', 'Due date', 102500),"
                + " ('UID02170A', 'ACTIVE', 'L', 1, 0, 'VIEW', 'YES', 'lbl_CDF_ACTIVE', 'Unused', 104000),"
                + " ('UID02170A', 'RATE', 'N', 8, 2, 'ADDNEW,UPDATE', 'NO', '', 'Rate', 101000),"
                + " ('UID02170A', 'NOTE', 'C', 20, 0, 'ADDNEW,UPDATE', 'YES', '', 'Note', 105000);"
                + " INSERT INTO ZZCAPTION VALUES ('UID02170A', 'lbl_CDF_ACTIVE', 'Active');");
            string page = Post("DEMO", "RETRIEVE", "VIEW", "", "A01", "", "Txt_CDF_NOTE", "kept", "Txt_CDF_ACTIVE", "Y");
            Assert.Contains("<td>Due date</td><td><input type=\"date\" name=\"Txt_CDF_DUE\" value=\"\" maxlength=\"10\" readonly>", page);
            // ACTIVE lists VIEW among its modes and renders without readonly in this VIEW post,
            // while DUE and NOTE, listing ADDNEW and UPDATE, render readonly.
            Assert.Contains("<td>Active</td><td><input type=\"checkbox\" name=\"Txt_CDF_ACTIVE\" value=\"Y\" checked>", page);
            Assert.Contains("<td>Rate *</td><td><input type=\"number\" name=\"Txt_CDF_RATE\"", page);
            Assert.Contains("<td>Note</td><td><input type=\"text\" name=\"Txt_CDF_NOTE\" value=\"kept\" maxlength=\"20\" readonly>", page);
            // The last ZZCDF numbers, 101000, 102500, 104000 and 105000, order the custom fields,
            // with Supplier code placed after Rate and Supplier name after Due date.
            int[] places = { page.IndexOf(">Rate"), page.IndexOf(">Supplier code"), page.IndexOf(">Due date"),
                page.IndexOf(">Supplier name"), page.IndexOf(">Active"), page.IndexOf(">Note") };
            for (int i = 1; i < places.Length; i++) Assert.True(places[i - 1] < places[i]);
        }

        [Fact]
        public void ADependPostsItsEventWhenTheControlLosesTheFocus()
        {
            Sql("INSERT INTO ZZXDEPEND VALUES ('UID02170A', 'Txt_VENTPTM_VENTP_NAME01', 'CHECK;VENTP_NAME01')");
            Assert.Contains("name=\"Txt_VENTPTM_VENTP_NAME01\" value=\"Alpha Freight\" maxlength=\"40\" readonly onblur=\"ZZPost('CHECK;VENTP_NAME01')\">",
                Open("ZZLiveBlock", "DEMO"));
        }

        [Fact]
        public void OnlyAUserWithTheSecurityRightSeesTheAuditCaptions()
        {
            Post("DEMO", "SAVE", "VIEW", "UPDATE", "A01", "Alpha Freight Ltd");
            string page = Open("ZZLiveBlock", "DEMO");
            Assert.Contains("<td>Security code 1</td><td><span id=\"Txt_VENTPTM_USECURITY_CODE1\">HQ</span>", page);
            Assert.Contains("<td>Added by</td><td><span id=\"Txt_VENTPTM_UZADD_USER\">ADMIN</span>", page);
            Assert.Contains("<td>Changed by</td><td><span id=\"Txt_VENTPTM_UZCHG_USER\">ADMIN</span>", page);
            Assert.Contains("<td>Added on</td><td><span id=\"Txt_VENTPTM_UZADD_DATE\">2026-08-01 09:00:00</span>", page);

            // GUEST still gets the saved name, but the security code, Added by and Changed on
            // captions are left out.
            page = Open("ZZLiveBlock", "GUEST");
            Assert.Equal("Alpha Freight Ltd", Field(page, "Txt_VENTPTM_VENTP_NAME01"));
            Assert.DoesNotContain("Security code", page);
            Assert.DoesNotContain("Added by", page);
            Assert.DoesNotContain("Changed on", page);
            Assert.Contains("<td>Screen</td><td><span id=\"Txt_VENTPTM_XUID_CODE\">UID02170A</span>", page);
        }
    }
}
