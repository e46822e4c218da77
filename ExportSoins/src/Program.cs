/*
 * Reads paid care acts in a fixed date window from the acts file. Each is joined with its patient
 * record and its second act record, and the ones that qualify are kept as DataExport rows in
 * memory. A separate pass then walks the act-parameter file and sets position 99 on matching
 * entries. After the data layer is released, the kept rows are written to a timestamped
 * semicolon-separated file. The data layer must initialize before any file is opened, and the
 * export list is the only state carried from the first step to the last.
 */
using CaldelixNetDAL;
using CaldelixNetLib;
using CaldelixNetLib.Btrieve;
using CaldelixNetLib.Converter;
using CaldelixNetLib.Interop;
using static CaldelixNetLib.Interop.InteropBtrieve;
using CalbeVo.Diagnostic;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ExportSoins
{
    class Program
    {
        static void Main(string[] args)
        {
            // The log name carries the start time to the second, so each run writes its own log.
            ILogManager logger = new LogManager("ExportSoins_" + DateTime.Now.ToString("yyyy_MM_dd__HH_mm_ss") + ".log", true, true);
            logger.Info("----------- Lancement de CaldelixToSqlManager -----------");

            // On failure it waits for Enter so the message stays on screen, then returns without
            // opening or writing any file.
            if (!CaldelixNetDALManager.Initialize(logger))
            {
                Console.WriteLine("Erreur initialize");
                Console.ReadLine();

                return;
            }

            List<DataExport> exports = new List<DataExport>();

            CaldelixFileBase<caldelixSoinsData> fileSoins = new CaldelixFileBase<caldelixSoinsData>(CaldelixNetDALManager.FILE_SOINS_DAT);
            CaldelixFileBase<caldelixSoins2Data> fileSoins2 = new CaldelixFileBase<caldelixSoins2Data>(CaldelixNetDALManager.FILE_SOINS2_DAT);
            CaldelixFileBase<caldelixClientsData> fileClient = new CaldelixFileBase<caldelixClientsData>(CaldelixNetDALManager.FILE_CLIENTS_DAT);
            // Ouverture fichiers
            CaldelixErrorEnum err = (CaldelixErrorEnum)fileSoins.Open(1);
            if (err == CaldelixErrorEnum.CaldelixErrNone)
            {
                err = (CaldelixErrorEnum)fileSoins2.Open();
                fileClient.Open();
                if (err == CaldelixErrorEnum.CaldelixErrNone)
                {
                    // The bounds are long day values from the helper; the start is cast to int to
                    // seed the key below.
                    long dateDebut = CaldelixHelper.GetDateLongueFromString("01/12/2015");
                    long dateFin = CaldelixHelper.GetDateLongueFromString("31/12/2015");
                    caldelixSoinsData soinKey;
                    caldelixSoinsData soinData;
                    caldelixSoins2Data sndData = new caldelixSoins2Data();
                    caldelixClientsData client = new caldelixClientsData();
                    int loopCount = 0, okCount = 0;
                    err = CaldelixErrorEnum.CaldelixErrNone;
                    // Seeding with (start date, act 0) makes the first get-greater read return the
                    // first act whose key comes after that pair on index 1.
                    soinKey = new caldelixSoinsData();
                    soinKey.date = (int)dateDebut;
                    soinKey.numSoin = 0;
                    // One dot at the start, then one for every 1000 reads.
                    Console.Write(".");
                    // The date-range test sits at the bottom, so one record past dateFin is still
                    // read; the export test below leaves it out.
                    do
                    {
                        loopCount++;
                        if (loopCount % 1000 == 0)
                        {
                            Console.Write(".");
                        }
                        // Each call reads the next act after the current key and overwrites
                        // soinKey, so the record just read becomes the key for the following step.
                        err = fileSoins.Index(CaldelixOperationEnum.CaldelixPrvGetGreater, 1, ref soinKey, soinKey.date, soinKey.numSoin);
                        // Only an act read by this call, paid and inside the range is exported (a
                        // failed read leaves the last act in soinKey).
                        if (err == CaldelixErrorEnum.CaldelixErrNone && soinKey.paye == 'D' && soinKey.date <= dateFin)
                        {
                            // An act whose patient or second record is missing gets empty
                            // fields, not those of the previous act.
                            bool clientFound = false, sndFound = false;
                            if (err == CaldelixErrorEnum.CaldelixErrNone)
                            {
                                clientFound = fileClient.Index(CaldelixOperationEnum.CaldelixPrvGetEqual, 0, ref client, (int)soinKey.client) == CaldelixErrorEnum.CaldelixErrNone;
                                sndFound = fileSoins2.Index(CaldelixOperationEnum.CaldelixPrvGetEqual, 0, ref sndData, soinKey.date, soinKey.numSoin) == CaldelixErrorEnum.CaldelixErrNone;
                            }

                            // Amounts are held in hundredths; the three parts are summed, then
                            // divided by 100. Example: 1500 + 700 + 300 = 2500, giving 25.00.
                            Decimal montant = (Decimal)(soinKey.mntS + soinKey.mntPA + soinKey.mntPC) / 100;
                            // Drops acts with a total of zero or less, and those whose second
                            // record has bit 0x0800 set; with no second record the bit is not
                            // tested.
                            if (montant > 0 && (!sndFound || (sndData.BitsActe & 0x0800) != 0x800))
                            {
                                okCount++;
                                // The NGAP code comes from the act only when there is no second
                                // record or its CCAM code starts with a zero char. Otherwise it is
                                // empty. Text fields copy whole char arrays, padding included.
                                exports.Add(new DataExport()
                                {
                                    Cabinet = soinKey.cabin,
                                    NumeroFiche = soinKey.client,
                                    Nom = clientFound ? new string(client.etCiv.nom) : "",
                                    Prenom = clientFound ? new string(client.etCiv.prenom) : "",
                                    DateSoin = CaldelixHelper.GetDateFromDateLongue(soinKey.date),
                                    CodeCCAM = sndFound ? new string(sndData.CodeCCAM) : "",
                                    CodeRegroupement = sndFound ? new string(sndData.CodeRegroupe) : "",
                                    CodeNGAP = !sndFound || sndData.CodeCCAM[0] == 0 ? new string(soinKey.cdSS) : "",
                                    Montant = montant,
                                });
                            }
                        }
                    }
                    while (err == CaldelixErrorEnum.CaldelixErrNone && soinKey.date <= dateFin);
                    // Prints the number of reads and the number of exported acts.
                    Console.WriteLine();
                    Console.WriteLine(loopCount);
                    Console.WriteLine(okCount);

                    fileSoins2.Close();
                    fileClient.Close();

                }

                fileSoins.Close();
            }

            // This pass depends only on its own Open, so it runs whether or not the acts export
            // ran.
            CaldelixFileBase<caldelixParamActe> fileActeParam = new CaldelixFileBase<caldelixParamActe>(CaldelixNetDALManager.FILE_ACTESPARAM_DAT);
            caldelixParamActe actePrmData = new caldelixParamActe();
            short cabinet = 1;
            err = (CaldelixErrorEnum)fileActeParam.Open();
            if (err == CaldelixErrorEnum.CaldelixErrNone)
            {
                // A key of cabinet 1 and five spaces lands on the first entry of that cabinet. The
                // loop then runs until a read fails, which can carry it into later cabinets.
                err = fileActeParam.Index(CaldelixOperationEnum.CaldelixPrvGetGreaterOrEqual, 0, ref actePrmData, cabinet, "     ");
                while (err == CaldelixErrorEnum.CaldelixErrNone)
                {
                    // The match compares the full padded code, so only exactly "CD" followed by
                    // three spaces with a zero amount qualifies.
                    if (new string(actePrmData.cdSS) == "CD   " && actePrmData.mntA == 0)
                    {
                        actePrmData.position = 99;
                        // Update-current rewrites the record last read, so it has to stay between
                        // that get and the next one.
                        fileActeParam.Index(CaldelixOperationEnum.CaldelixPrvUpdCrnt, ref actePrmData);
                    }

                    // The next read is keyed on the cabinet and code of the record just read.
                    err = fileActeParam.Index(CaldelixOperationEnum.CaldelixPrvGetGreater, 0, ref actePrmData, actePrmData.cabinet, new string(actePrmData.code));
                }
                fileActeParam.Close();
            }

            // The export rows are plain objects filled from the records, so the CSV can be written
            // after the data layer is released.
            CaldelixNetDALManager.DisposeBtrieve();

            // The name uses a separator-free timestamp and is created in the working directory.
            using (StreamWriter writer = new StreamWriter("ExportSoins_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv"))
            {
                string line = "Cabinet;NumeroFiche;Nom;Prenom;DateSoin;CodeNGAP;CodeCCAM;CodeRegrpmnt;Montant";
                writer.WriteLine(line);
                foreach (DataExport exportData in exports)
                {
                    // The date uses the current culture's short format and the amount its decimal
                    // separator. CodeNGAP is written before CodeCCAM to match the header.
                    line = string.Format("{0};{1};{2};{3};{4};{5};{6};{7};{8}", exportData.Cabinet, exportData.NumeroFiche, exportData.Nom, exportData.Prenom, exportData.DateSoin.ToShortDateString(),
                        exportData.CodeNGAP, exportData.CodeCCAM, exportData.CodeRegroupement, exportData.Montant);
                    writer.WriteLine(line);
                }
            }

            Console.WriteLine("Terminé.");

        }
    }

    /// <summary>
    /// One exported row, holding values copied out of the record structures.
    /// </summary>
    class DataExport
    {
        public UInt16 Cabinet { get; set; }
        public UInt32 NumeroFiche { get; set; }

        public String Nom { get; set; }
        public String Prenom { get; set; }

        public DateTime DateSoin { get; set; }

        public String CodeNGAP { get; set; }
        public String CodeCCAM { get; set; }
        public String CodeRegroupement { get; set; }

        public Decimal Montant { get; set; }
    }
}
