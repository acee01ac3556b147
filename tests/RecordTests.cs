/*
 * Tests the supplier screen end to end by posting form events through the Screen helpers, then
 * reading back the rendered page and the database. Each test gets a new instance, so the Screen
 * constructor rebuilds the database every time and deletes or setting changes never carry over
 * between tests. The tests rely on seeded suppliers A01, B02 and C03. The live block value decides
 * rights: DEMO may act and is recorded as ADMIN, while GUEST is refused.
 */
using System;
using Xunit;

namespace Ixlelin.Tests
{
    public class RecordTests : Screen
    {
        [Fact]
        public void BrowsesTheSuppliersAndSaysSoAtEitherEnd()
        {
            // The result follows from the posted code, not from the current form: FIRST from C03
            // still lands on A01, the lowest code in ascending order.
            Assert.Equal("A01", Code(Post("DEMO", "RETRIEVE;FIRST", "VIEW", "", "C03", "")));
            // NEXT and PREV step from the posted code to its neighbour, so B02 goes forward to C03
            // and back to A01.
            Assert.Equal("C03", Code(Post("DEMO", "RETRIEVE;NEXT", "VIEW", "", "B02", "")));
            Assert.Equal("A01", Code(Post("DEMO", "RETRIEVE;PREV", "VIEW", "", "B02", "")));
            Assert.Equal("C03", Code(Post("DEMO", "RETRIEVE;LAST", "VIEW", "", "A01", "")));
            // Stepping past either end keeps a message instead of moving on.
            Assert.Contains("End of data reached", Post("DEMO", "RETRIEVE;NEXT", "VIEW", "", "C03", ""));
            Assert.Contains("Start of data reached", Post("DEMO", "RETRIEVE;PREV", "VIEW", "", "A01", ""));
        }

        [Fact]
        public void DescendingOrderReversesTheWalk()
        {
            // Setting ZZOrderByAsc to NO flips the sort, so FIRST gives the highest code C03 and
            // NEXT from C03 goes down to B02.
            Sql("UPDATE ZZSETTING SET SET_VALUE = 'NO' WHERE SET_CODE = 'ZZOrderByAsc'");
            Assert.Equal("C03", Code(Post("DEMO", "RETRIEVE;FIRST", "VIEW", "", "A01", "")));
            Assert.Equal("B02", Code(Post("DEMO", "RETRIEVE;NEXT", "VIEW", "", "C03", "")));
            Assert.Equal("C03", Code(Post("DEMO", "RETRIEVE;PREV", "VIEW", "", "B02", "")));
        }

        [Fact]
        public void AnEmptyTableIsBlank()
        {
            // With no rows, FIRST reports that no data was found rather than showing a record.
            Sql("DELETE FROM VENTPTM");
            Assert.Contains("No data found", Post("DEMO", "RETRIEVE;FIRST", "VIEW", "", "", ""));
        }

        [Fact]
        public void AddStartsEmptyAndStoresTheSupplierWithItsAuditAndSecurity()
        {
            // With ADDNEW status, the DEFAULT event opens a blank form even though a code and name
            // were posted, and it offers Save.
            string page = Post("DEMO", "DEFAULT", "ADDNEW", "", "A01", "Alpha Freight");
            Assert.Equal("ADDNEW", Field(page, "ZZVIEW_STATUS_CODE"));
            Assert.Equal("", Code(page));
            Assert.Contains(">Save</button>", page);

            // Saving with view status ADDNEW inserts the row, and the program stamps the add user,
            // security code and add date; the date is compared by its first ten characters against
            // today.
            page = Post("DEMO", "SAVE", "VIEW", "ADDNEW", "D04", "Delta Cargo");
            Assert.Equal("VIEW", Field(page, "ZZVIEW_STATUS_CODE"));
            Assert.Contains("<span id=\"Txt_VENTPTM_UZADD_USER\">ADMIN</span>", page);
            Assert.Equal("Delta Cargo/ADMIN/HQ/" + DateTime.Now.ToString("yyyy-MM-dd"),
                Sql("SELECT VENTP_NAME01 || '/' || ZADD_USER || '/' || ZSECURITY_CODE1 || '/' || substr(ZADD_DATE, 1, 10) FROM VENTPTM WHERE VENTP_CODE = 'D04'"));
        }

        [Fact]
        public void AddIsRefusedForAMissingNameATakenCodeAndAGuest()
        {
            // A blank name fails validation, and the form stays in ADDNEW with the typed code kept
            // so it can be corrected.
            string page = Post("DEMO", "SAVE", "VIEW", "ADDNEW", "D04", "");
            Assert.Contains("Supplier name: Data incomplete", page);
            Assert.Equal("D04", Code(page));
            Assert.Equal("ADDNEW", Field(page, "ZZVIEW_STATUS_CODE"));

            Assert.Contains("Data already exists", Post("DEMO", "SAVE", "VIEW", "ADDNEW", "A01", "Again"));
            Assert.Contains("You have no right to add", Post("GUEST", "SAVE", "VIEW", "ADDNEW", "D04", "Delta"));
            // None of the three refused saves added a row, so the seeded count of three remains.
            Assert.Equal("3", Sql("SELECT COUNT(*) FROM VENTPTM"));
        }

        [Fact]
        public void EditChangesTheNameWithItsChangeStamp()
        {
            // RETRIEVE with event status UPDATE switches the form to UPDATE and renders the name
            // in an editable input limited to 40 characters.
            string page = Post("DEMO", "RETRIEVE", "UPDATE", "", "B02", "Blue Line Transport");
            Assert.Equal("UPDATE", Field(page, "ZZVIEW_STATUS_CODE"));
            Assert.Contains("name=\"Txt_VENTPTM_VENTP_NAME01\" value=\"Blue Line Transport\" maxlength=\"40\">", page);

            page = Post("DEMO", "SAVE", "VIEW", "UPDATE", "B02", "Blue Line Logistics");
            Assert.Contains("<span id=\"Txt_VENTPTM_UZCHG_USER\">ADMIN</span>", page);
            Assert.Equal("Blue Line Logistics/ADMIN/" + DateTime.Now.ToString("yyyy-MM-dd"),
                Sql("SELECT VENTP_NAME01 || '/' || ZCHG_USER || '/' || substr(ZCHG_DATE, 1, 10) FROM VENTPTM WHERE VENTP_CODE = 'B02'"));

            // Saving an update for a code with no row is reported as missing instead of inserting
            // one.
            Assert.Contains("The data to change does not exist", Post("DEMO", "SAVE", "VIEW", "UPDATE", "X99", "Nobody"));
            Assert.Contains("You have no right to change", Post("GUEST", "SAVE", "VIEW", "UPDATE", "B02", "Guest"));
        }

        [Fact]
        public void DeleteRemovesTheSupplierAndShowsTheNext()
        {
            Assert.Contains("You have no right to delete", Post("GUEST", "DELETE", "VIEW", "", "B02", "Blue Line Transport"));
            // The refused delete left the row in place.
            Assert.Equal("1", Sql("SELECT COUNT(*) FROM VENTPTM WHERE VENTP_CODE = 'B02'"));

            // After the delete, the form shows the following supplier, C03 after B02.
            string page = Post("DEMO", "DELETE", "VIEW", "", "B02", "Blue Line Transport");
            Assert.Equal("C03", Code(page));
            Assert.Equal("0", Sql("SELECT COUNT(*) FROM VENTPTM WHERE VENTP_CODE = 'B02'"));
        }

        [Fact]
        public void CancelReturnsToDisplay()
        {
            // CANCEL drops the half-filled ADDNEW form and returns to VIEW on the first supplier,
            // A01.
            string page = Post("DEMO", "RETRIEVE;CANCEL", "VIEW", "ADDNEW", "D04", "Delta");
            Assert.Equal("VIEW", Field(page, "ZZVIEW_STATUS_CODE"));
            Assert.Equal("A01", Code(page));
        }

        [Fact]
        public void AUserDefinedEventKeepsTheFormInTheStatusItAsks()
        {
            // A custom event with a field argument keeps the UPDATE status asked in ZZEventStatus
            // and writes the typed name back unchanged.
            string page = Post("DEMO", "CHECK;VENTP_NAME01", "UPDATE", "UPDATE", "B02", "Typed");
            Assert.Equal("UPDATE", Field(page, "ZZVIEW_STATUS_CODE"));
            Assert.Equal("Typed", Field(page, "Txt_VENTPTM_VENTP_NAME01"));
        }

        [Fact]
        public void ASupplierOutsideTheSecurityCodeIsNeitherShownNorUpdated()
        {
            // Z09 carries security code BR, while rows added by DEMO get HQ. A direct link does
            // not show it, and LAST still stops at C03. An update on it is reported missing and
            // leaves the stored name as it was.
            Sql("INSERT INTO VENTPTM (VENTP_CODE, VENTP_NAME01, ZSECURITY_CODE1) VALUES ('Z09', 'Branch Only', 'BR')");
            Assert.DoesNotContain("Branch Only", Open("ZZLiveBlock", "DEMO", "lnk_VENTPTM_VENTP_CODE", "Z09"));
            Assert.Equal("C03", Code(Post("DEMO", "RETRIEVE;LAST", "VIEW", "", "A01", "")));
            Assert.Contains("The data to change does not exist", Post("DEMO", "SAVE", "VIEW", "UPDATE", "Z09", "Changed"));
            Assert.Equal("Branch Only", Sql("SELECT VENTP_NAME01 FROM VENTPTM WHERE VENTP_CODE = 'Z09'"));
        }
    }
}
