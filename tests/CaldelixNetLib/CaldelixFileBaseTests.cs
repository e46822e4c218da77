/*
 * Checks CaldelixFileBase on an acts file built fresh for each test by CreateActs. Reads go
 * through Index with an operation, a key number, the record by ref and the key values; updates and
 * deletes work on the record last read. CaldelixNetManager covers the file-wide calls: record
 * count, copy, full reads and transactions.
 */
using System.IO;
using CaldelixNetLib.Btrieve;
using CaldelixNetLib.Converter;
using Xunit;
using static CaldelixNetLib.Interop.InteropBtrieve;

namespace Tests.CaldelixNetLib
{
    /// <summary>
    /// CaldelixFileBase over the Btrieve engine stand-in: an acts file (Soins.dat layout, key 0
    /// patient + date with duplicates, key 1 date + act number unique).
    /// </summary>
    [Collection("Btrieve")]
    public class CaldelixFileBaseTests
    {
        /// <summary>
        /// Every act gets the same code "C", so only patient, date, act number and amount vary.
        /// </summary>
        private static caldelixSoinsData Act(uint client, int date, uint numSoin, int amount) =>
            new caldelixSoinsData { client = client, date = date, numSoin = numSoin, mntS = amount, cdSS = BtrieveFiles.Text("C", 5) };

        /// <summary>
        /// Key 0 is patient then date and accepts duplicates; key 1 is date then act number with
        /// both segments unique. The file is created in a new folder each time, so no test sees
        /// another's records.
        /// </summary>
        private static string CreateActs(params caldelixSoinsData[] acts)
        {
            var path = Path.Combine(BtrieveFiles.NewFolder(), "Soins.dat");
            var status = BtrieveFiles.Create<caldelixSoinsData>(path,
                new[] { BtrieveFiles.Segment<caldelixSoinsData>("client", 4, 14), BtrieveFiles.Segment<caldelixSoinsData>("date", 4, 1) },
                new[] { BtrieveFiles.Segment<caldelixSoinsData>("date", 4, 1, BtrieveFiles.Unique), BtrieveFiles.Segment<caldelixSoinsData>("numSoin", 4, 14, BtrieveFiles.Unique) });
            Assert.Equal(CaldelixErrorEnum.NO_ERROR, status);
            BtrieveFiles.Insert(path, acts);
            return path;
        }

        [Fact]
        public void Records_inserted_come_back_by_key_in_order()
        {
            // The acts are inserted out of key order, so the reads below show that ordering comes
            // from the keys.
            var path = CreateActs(Act(7, 1151203, 2, 100), Act(3, 1151201, 1, 200), Act(7, 1151202, 3, 300), Act(9, 1151130, 4, 400));
            using (var file = new CaldelixFileBase<caldelixSoinsData>(path))
            {
                Assert.Equal(0, file.Open(0));
                var act = new caldelixSoinsData();

                // BGETEQ with patient 7 and 1151203 finds the one act of that patient on that
                // date.
                Assert.Equal(CaldelixErrorEnum.NO_ERROR, file.Index(CaldelixOperationEnum.BGETEQ, 0, ref act, 7, 1151203));
                Assert.Equal(2u, act.numSoin);

                // Key 1 (date, act number): greater than 2015-12-01 act 1, then next, to the end.
                Assert.Equal(CaldelixErrorEnum.NO_ERROR, file.Index(CaldelixOperationEnum.BGETGRT, 1, ref act, 1151201, 1));
                // The first key 1 value above (1151201, 1) is act 3 of 1151202; the act of 1151130
                // sorts before the start and is never reached.
                Assert.Equal(1151202, act.date);
                Assert.Equal(CaldelixErrorEnum.NO_ERROR, file.Index(CaldelixOperationEnum.BGETNXT, 1, ref act));
                Assert.Equal(1151203, act.date);
                // After 1151203 there is no greater date, so BGETNXT reports END_OF_FILE rather
                // than NO_ERROR.
                Assert.Equal(CaldelixErrorEnum.END_OF_FILE, file.Index(CaldelixOperationEnum.BGETNXT, 1, ref act));

                // Key 0 holds patient 7 twice, in date order.
                Assert.Equal(CaldelixErrorEnum.NO_ERROR, file.Index(CaldelixOperationEnum.BGETGREQ, 0, ref act, 7, 0));
                // BGETGREQ with date 0 lands on patient 7's earliest act, 1151202, although
                // 1151203 was inserted first.
                Assert.Equal(1151202, act.date);
                Assert.Equal(CaldelixErrorEnum.NO_ERROR, file.Index(CaldelixOperationEnum.BGETNXT, 0, ref act));
                Assert.Equal(7u, act.client);
                Assert.Equal(1151203, act.date);
            }
            // The count is taken on the path after the using block has closed the file.
            Assert.Equal(4, global::CaldelixNetLib.CaldelixNetManager.GetNumberRecords(path));
        }

        [Fact]
        public void A_shortened_text_is_stored_without_the_bytes_of_the_record_read_before()
        {
            var path = CreateActs(Act(3, 1151201, 1, 200));
            using (var file = new CaldelixFileBase<caldelixSoinsData>(path))
            {
                Assert.Equal(0, file.Open(0));
                var act = new caldelixSoinsData();
                Assert.Equal(CaldelixErrorEnum.NO_ERROR, file.Index(CaldelixOperationEnum.BGETEQ, 1, ref act, 1151201, 1));
                // HBQK fills four of the five characters, so the later one-letter text would show
                // leftover B, Q or K if old bytes were kept.
                act.cdSS = BtrieveFiles.Text("HBQK", 5);
                Assert.Equal(CaldelixErrorEnum.NO_ERROR, file.Index(CaldelixOperationEnum.BUPDATE, 1, ref act));
                // The record is read again before the second update, so that update starts from
                // what the file holds.
                Assert.Equal(CaldelixErrorEnum.NO_ERROR, file.Index(CaldelixOperationEnum.BGETEQ, 1, ref act, 1151201, 1));
                act.cdSS = "Z\0\0\0\0".ToCharArray();
                Assert.Equal(CaldelixErrorEnum.NO_ERROR, file.Index(CaldelixOperationEnum.BUPDATE, 1, ref act));

                Assert.Equal(CaldelixErrorEnum.NO_ERROR, file.Index(CaldelixOperationEnum.BGETEQ, 1, ref act, 1151201, 1));
                // Exactly Z and four zero characters come back.
                Assert.Equal("Z\0\0\0\0", new string(act.cdSS));
            }
        }

        [Fact]
        public void Update_and_delete_act_on_the_current_record_and_keys_are_checked()
        {
            var path = CreateActs(Act(3, 1151201, 1, 200), Act(7, 1151202, 3, 300));
            using (var file = new CaldelixFileBase<caldelixSoinsData>(path))
            {
                Assert.Equal(0, file.Open(0));
                var act = new caldelixSoinsData();
                Assert.Equal(CaldelixErrorEnum.NO_ERROR, file.Index(CaldelixOperationEnum.BGETEQ, 1, ref act, 1151202, 3));
                act.mntS = 999;
                // BUPDATE takes no key values; it rewrites the act just read by BGETEQ.
                Assert.Equal(CaldelixErrorEnum.NO_ERROR, file.Index(CaldelixOperationEnum.BUPDATE, 1, ref act));

                Assert.Equal(CaldelixErrorEnum.NO_ERROR, file.Index(CaldelixOperationEnum.BGETEQ, 1, ref act, 1151201, 1));
                // BDELETE likewise removes the act just read, act 1 of 1151201.
                Assert.Equal(CaldelixErrorEnum.NO_ERROR, file.Index(CaldelixOperationEnum.BDELETE, 1, ref act));
                Assert.Equal(CaldelixErrorEnum.KEY_NOT_FOUND, file.Index(CaldelixOperationEnum.BGETEQ, 1, ref act, 1151201, 1));

                // Key 1 is unique: a second act 3 of 2015-12-02 is refused.
                var twin = Act(1, 1151202, 3, 1);
                // BINSERT has its own overload with no key number; the twin shares date and act
                // number with the updated act, so unique key 1 refuses it even though the patient
                // differs.
                Assert.Equal(CaldelixErrorEnum.DUPLICATE_KEY_VALUE, file.Index(CaldelixOperationEnum.BINSERT, ref twin));
            }
            // A new CaldelixFileBase on the same path checks that the changes were written to the
            // file.
            using (var file = new CaldelixFileBase<caldelixSoinsData>(path))
            {
                Assert.Equal(0, file.Open(0));
                var act = new caldelixSoinsData();
                // BGETLW on key 0 gives the lowest record, here patient 7's act with the updated
                // amount, and the next read ends the file, so only one act is left.
                Assert.Equal(CaldelixErrorEnum.NO_ERROR, file.Index(CaldelixOperationEnum.BGETLW, 0, ref act));
                Assert.Equal(999, act.mntS);
                Assert.Equal(CaldelixErrorEnum.END_OF_FILE, file.Index(CaldelixOperationEnum.BGETNXT, 0, ref act));
            }
        }

        [Fact]
        public void Abort_puts_back_what_the_transaction_wrote_and_end_keeps_it()
        {
            var path = CreateActs(Act(3, 1151201, 1, 200));
            using (var file = new CaldelixFileBase<caldelixSoinsData>(path))
            {
                Assert.Equal(0, file.Open(0));
                var act = Act(4, 1151202, 2, 300);
                // Begin and stop are static calls on CaldelixNetManager while the file stays open
                // through the instance.
                Assert.True(global::CaldelixNetLib.CaldelixNetManager.BeginTransaction());
                Assert.Equal(CaldelixErrorEnum.NO_ERROR, file.Index(CaldelixOperationEnum.BINSERT, ref act));
                // StopTransaction(true) aborts, so the insert made inside the transaction is gone.
                Assert.True(global::CaldelixNetLib.CaldelixNetManager.StopTransaction(true));
                Assert.Equal(CaldelixErrorEnum.KEY_NOT_FOUND, file.Index(CaldelixOperationEnum.BGETEQ, 1, ref act, 1151202, 2));

                Assert.True(global::CaldelixNetLib.CaldelixNetManager.BeginTransaction());
                // act is rebuilt because the failed BGETEQ took it by ref, and the insert should
                // not depend on what that read left there.
                act = Act(4, 1151202, 2, 300);
                Assert.Equal(CaldelixErrorEnum.NO_ERROR, file.Index(CaldelixOperationEnum.BINSERT, ref act));
                // StopTransaction with no argument commits.
                Assert.True(global::CaldelixNetLib.CaldelixNetManager.StopTransaction());
            }
            // The one original act plus the committed insert makes two.
            Assert.Equal(2, global::CaldelixNetLib.CaldelixNetManager.GetNumberRecords(path));
        }

        [Fact]
        public void Copy_of_an_empty_file_is_an_empty_file()
        {
            var path = CreateActs();
            var clone = Path.Combine(Path.GetDirectoryName(path), "Soins.cpy");
            // CopyFile still succeeds when the source has no record, and the copy counts zero.
            Assert.True(global::CaldelixNetLib.CaldelixNetManager.CopyFile(path, clone));
            Assert.Equal(0, global::CaldelixNetLib.CaldelixNetManager.GetNumberRecords(clone));
        }

        [Fact]
        public void A_file_named_without_its_folder_is_counted_read_and_copied_in_the_data_folder()
        {
            CreateActs(Act(3, 1151201, 1, 200), Act(7, 1151202, 3, 300));
            // Only bare names are passed, so the read and copy depend on them resolving to the
            // folder CreateActs just used; GetAllRecords may give null, which ?.Count turns into a
            // failed compare.
            Assert.Equal(2, global::CaldelixNetLib.CaldelixNetManager.GetAllRecords<caldelixSoinsData>("Soins.dat")?.Count);
            Assert.True(global::CaldelixNetLib.CaldelixNetManager.CopyFile("Soins.dat", "Soins.cpy"));
            // The copy is read as raw byte records and holds both acts.
            Assert.Equal(2, global::CaldelixNetLib.CaldelixNetManager.GetAllBinaryRecords("Soins.cpy").Count);
        }

        [Fact]
        public void Missing_file_is_reported_by_open()
        {
            var file = new CaldelixFileBase<caldelixSoinsData>(Path.Combine(BtrieveFiles.NewFolder(), "Soins.dat"));
            // Open returns an int, so the enum value is cast to compare.
            Assert.Equal((int)CaldelixErrorEnum.FILE_NOT_FOUND, file.Open(0));
            Assert.False(file.IsOpen);
            // Close is called on a file that never opened and must not throw.
            file.Close();
        }
    }
}
