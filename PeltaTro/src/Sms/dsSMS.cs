/*
 * Hand-written typed DataSet built on two generic bases that hold the shared logic. TypedTable
 * declares the columns and casts rows; TypedRow reads values through Get. Each table class only
 * lists its columns and builds its own row class in NewRowFromBuilder, which keeps the casts in
 * the indexer and enumerator valid. Row getters go through Get, which rejects DBNull and unboxes
 * to the property type, while setters write straight into the column. The dsSMS constructor adds
 * all eight tables, and its properties find them again by name on each call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace PeltaTro.Sms
{
    /// <summary>
    /// Typed DataSet of the SMS service (its schema file is not among the sources): the tables the
    /// service hands over and, for each, the columns its callers read and write. A table is reached
    /// by name (ds.tbModèles), a row by index (table[0]) or by enumerating the table; a column read
    /// on a null value throws StrongTypingException, as the Is...Null() methods let callers check.
    /// </summary>
    [Serializable]
    public partial class dsSMS : DataSet
    {
        /// <summary>
        /// A new table must be added here and also given a property below. Adding a second table
        /// under an existing name makes Tables.Add throw DuplicateNameException.
        /// </summary>
        public dsSMS()
        {
            // DataSetName is used as the root element name when the set is written to or read from
            // XML.
            DataSetName = "dsSMS";
            Tables.Add(new tbSMSStatutViewDataTable());
            Tables.Add(new tbSMSDataTable());
            Tables.Add(new tbPraticiensDataTable());
            Tables.Add(new tbClientsDataTable());
            Tables.Add(new tbCompteDataTable());
            Tables.Add(new tbModèlesDataTable());
            Tables.Add(new tbTypeModèlesDataTable());
            Tables.Add(new tbChampFusionDataTable());
        }

        /// <summary>
        /// Each property looks its table up by name on every call. The string must match the name
        /// passed to that table's constructor; otherwise the lookup returns null and the property
        /// yields null.
        /// </summary>
        public tbSMSStatutViewDataTable tbSMSStatutView => (tbSMSStatutViewDataTable)Tables["tbSMSStatutView"];
        public tbSMSDataTable tbSMS => (tbSMSDataTable)Tables["tbSMS"];
        public tbPraticiensDataTable tbPraticiens => (tbPraticiensDataTable)Tables["tbPraticiens"];
        public tbClientsDataTable tbClients => (tbClientsDataTable)Tables["tbClients"];
        public tbCompteDataTable tbCompte => (tbCompteDataTable)Tables["tbCompte"];
        public tbModèlesDataTable tbModèles => (tbModèlesDataTable)Tables["tbModèles"];
        public tbTypeModèlesDataTable tbTypeModèles => (tbTypeModèlesDataTable)Tables["tbTypeModèles"];
        public tbChampFusionDataTable tbChampFusion => (tbChampFusionDataTable)Tables["tbChampFusion"];

        /// <summary>
        /// Table of typed rows: columns are declared once, rows are built as TRow.
        /// </summary>
        [Serializable]
        public abstract class TypedTable<TRow> : DataTable, IEnumerable<TRow> where TRow : DataRow
        {
            /// <summary>
            /// Columns are added in the order given, which is also the order of every row's
            /// ItemArray. Example: tbChampFusion declares four pairs, so TxtType is column 0 and
            /// example is column 3.
            /// </summary>
            protected TypedTable(string name, params (string Name, Type Type)[] columns) : base(name)
            {
                foreach (var c in columns)
                    Columns.Add(c.Name, c.Type);
            }

            /// <summary>
            /// DataRowCollection checks the index: anything outside 0 to Count - 1 throws
            /// IndexOutOfRangeException. A row that was deleted but not yet accepted is still
            /// returned here, and reading its values throws DeletedRowInaccessibleException.
            /// </summary>
            public TRow this[int index] => (TRow)Rows[index];

            /// <summary>
            /// Count includes rows marked deleted until AcceptChanges removes them.
            /// </summary>
            public int Count => Rows.Count;

            /// <summary>
            /// DataTable uses this to know which row class it holds. It must agree with the class
            /// that the subclass's NewRowFromBuilder creates.
            /// </summary>
            protected override Type GetRowType() => typeof(TRow);

            /// <summary>
            /// Cast&lt;TRow&gt; throws InvalidCastException for a row that is not TRow; the
            /// NewRowFromBuilder overrides prevent that case.
            /// </summary>
            public IEnumerator<TRow> GetEnumerator() => Rows.Cast<TRow>().GetEnumerator();

            /// <summary>
            /// IEnumerable requires this non-generic form; it reuses the typed enumerator.
            /// </summary>
            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }

        /// <summary>
        /// Row whose typed accessors read through Get, which refuses a null value.
        /// </summary>
        public abstract class TypedRow : DataRow
        {
            /// <summary>
            /// Rows are never constructed directly by callers: DataTable creates them through
            /// NewRowFromBuilder and passes the builder through.
            /// </summary>
            protected TypedRow(DataRowBuilder rb) : base(rb) { }

            protected T Get<T>(string column)
            {
                // If the table has no column with this name, the lookup throws ArgumentException
                // before the DBNull test is reached.
                object value = this[column];
                // No column declares a default value, so every column of a new row is DBNull until
                // written, and reading it before then ends here.
                if (value == DBNull.Value)
                    throw new StrongTypingException($"La valeur de la colonne '{column}' dans la table '{Table.TableName}' est DBNull.", null);
                // The cast unboxes, so T must be exactly the column's declared type. Example:
                // Get<int> on the long column idPraticien throws InvalidCastException.
                return (T)value;
            }
        }

        public class tbSMSStatutViewDataTable : TypedTable<tbSMSStatutViewRow>
        {
            /// <summary>
            /// Twenty-five columns, and the row class below exposes each of them as a property.
            /// </summary>
            public tbSMSStatutViewDataTable() : base("tbSMSStatutView",
                ("idSMS", typeof(long)), ("idPraticien", typeof(long)), ("IdClient", typeof(long)), ("Texte", typeof(string)),
                ("dtSoumission", typeof(DateTime)), ("dtPrévisionEnvoi", typeof(DateTime)), ("CodeStatut", typeof(int)),
                ("strStatut", typeof(string)), ("Téléphone", typeof(string)), ("MsgType", typeof(int)), ("RID", typeof(string)),
                ("SID", typeof(string)), ("Supprimé", typeof(bool)), ("Nom", typeof(string)), ("Prénom", typeof(string)),
                ("NomPrénom", typeof(string)), ("dtRendezVous", typeof(DateTime)), ("FauteuilIndex", typeof(long)),
                ("Duration", typeof(int)), ("IdReply", typeof(long)), ("TargetNumber", typeof(string)),
                ("RepliedAt", typeof(DateTime)), ("Answer", typeof(string)), ("IsNo", typeof(bool)), ("IsYes", typeof(bool)))
            { }

            /// <summary>
            /// Each table overrides this so that NewRow returns its own row class. Without the
            /// override the casts in TypedTable would fail.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new tbSMSStatutViewRow(builder);
        }

        public class tbSMSStatutViewRow : TypedRow
        {
            internal tbSMSStatutViewRow(DataRowBuilder rb) : base(rb) { }

            /// <summary>
            /// Only the getters go through Get; the setters store the value in the column directly.
            /// </summary>
            public long idSMS { get => Get<long>("idSMS"); set => this["idSMS"] = value; }
            public long idPraticien { get => Get<long>("idPraticien"); set => this["idPraticien"] = value; }
            public long IdClient { get => Get<long>("IdClient"); set => this["IdClient"] = value; }
            public string Texte { get => Get<string>("Texte"); set => this["Texte"] = value; }
            public DateTime dtSoumission { get => Get<DateTime>("dtSoumission"); set => this["dtSoumission"] = value; }
            public DateTime dtPrévisionEnvoi { get => Get<DateTime>("dtPrévisionEnvoi"); set => this["dtPrévisionEnvoi"] = value; }
            public int CodeStatut { get => Get<int>("CodeStatut"); set => this["CodeStatut"] = value; }
            public string strStatut { get => Get<string>("strStatut"); set => this["strStatut"] = value; }
            public string Téléphone { get => Get<string>("Téléphone"); set => this["Téléphone"] = value; }
            public int MsgType { get => Get<int>("MsgType"); set => this["MsgType"] = value; }
            public string RID { get => Get<string>("RID"); set => this["RID"] = value; }
            public string SID { get => Get<string>("SID"); set => this["SID"] = value; }
            public bool Supprimé { get => Get<bool>("Supprimé"); set => this["Supprimé"] = value; }
            public string Nom { get => Get<string>("Nom"); set => this["Nom"] = value; }
            public string Prénom { get => Get<string>("Prénom"); set => this["Prénom"] = value; }
            public string NomPrénom { get => Get<string>("NomPrénom"); set => this["NomPrénom"] = value; }
            public DateTime dtRendezVous { get => Get<DateTime>("dtRendezVous"); set => this["dtRendezVous"] = value; }
            public long FauteuilIndex { get => Get<long>("FauteuilIndex"); set => this["FauteuilIndex"] = value; }
            public int Duration { get => Get<int>("Duration"); set => this["Duration"] = value; }
            public long IdReply { get => Get<long>("IdReply"); set => this["IdReply"] = value; }
            public string TargetNumber { get => Get<string>("TargetNumber"); set => this["TargetNumber"] = value; }
            public DateTime RepliedAt { get => Get<DateTime>("RepliedAt"); set => this["RepliedAt"] = value; }
            public string Answer { get => Get<string>("Answer"); set => this["Answer"] = value; }
            public bool IsNo { get => Get<bool>("IsNo"); set => this["IsNo"] = value; }
            public bool IsYes { get => Get<bool>("IsYes"); set => this["IsYes"] = value; }

            /// <summary>
            /// Seven columns have their own null test. For any other column, the inherited
            /// row.IsNull("column") gives the same answer.
            /// </summary>
            public bool IsNomNull() => IsNull("Nom");
            public bool IsPrénomNull() => IsNull("Prénom");
            public bool IsNomPrénomNull() => IsNull("NomPrénom");
            public bool IsdtRendezVousNull() => IsNull("dtRendezVous");
            public bool IsFauteuilIndexNull() => IsNull("FauteuilIndex");
            public bool IsDurationNull() => IsNull("Duration");
            public bool IsIdReplyNull() => IsNull("IdReply");
        }

        public class tbSMSDataTable : TypedTable<tbSMSRow>
        {
            /// <summary>
            /// Six columns, but tbSMSRow declares no typed accessors, so its values are reached
            /// with the inherited indexer, for example row["Texte"].
            /// </summary>
            public tbSMSDataTable() : base("tbSMS",
                ("idSMS", typeof(long)), ("idPraticien", typeof(long)), ("Téléphone", typeof(string)), ("Texte", typeof(string)),
                ("dtSoumission", typeof(DateTime)), ("dtPrévisionEnvoi", typeof(DateTime)))
            { }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new tbSMSRow(builder);
        }

        public class tbSMSRow : TypedRow
        {
            internal tbSMSRow(DataRowBuilder rb) : base(rb) { }
        }

        public class tbPraticiensDataTable : TypedTable<tbPraticiensRow>
        {
            /// <summary>
            /// Mail and eMail are two separate columns; writing one leaves the other unchanged.
            /// </summary>
            public tbPraticiensDataTable() : base("tbPraticiens",
                ("idPraticien", typeof(long)), ("IdCyvelix", typeof(long)), ("IdCompte", typeof(int)), ("Civilité", typeof(string)),
                ("Nom", typeof(string)), ("Prénom", typeof(string)), ("Téléphone", typeof(string)), ("Mail", typeof(string)),
                ("eMail", typeof(string)), ("Supprimé", typeof(bool)))
            { }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new tbPraticiensRow(builder);
        }

        public class tbPraticiensRow : TypedRow
        {
            internal tbPraticiensRow(DataRowBuilder rb) : base(rb) { }

            public long idPraticien { get => Get<long>("idPraticien"); set => this["idPraticien"] = value; }
            public long IdCyvelix { get => Get<long>("IdCyvelix"); set => this["IdCyvelix"] = value; }
            /// <summary>
            /// IdCompte is an int column while idPraticien and IdCyvelix are long, and each
            /// property type follows its column type.
            /// </summary>
            public int IdCompte { get => Get<int>("IdCompte"); set => this["IdCompte"] = value; }
            public string Civilité { get => Get<string>("Civilité"); set => this["Civilité"] = value; }
            public string Nom { get => Get<string>("Nom"); set => this["Nom"] = value; }
            public string Prénom { get => Get<string>("Prénom"); set => this["Prénom"] = value; }
            public string Téléphone { get => Get<string>("Téléphone"); set => this["Téléphone"] = value; }
            public string Mail { get => Get<string>("Mail"); set => this["Mail"] = value; }
            public string eMail { get => Get<string>("eMail"); set => this["eMail"] = value; }
            public bool Supprimé { get => Get<bool>("Supprimé"); set => this["Supprimé"] = value; }
        }

        public class tbClientsDataTable : TypedTable<tbClientsRow>
        {
            /// <summary>
            /// IdClient is a long but IdClientCyvelix is an int; assigning values of another type
            /// goes through the column's own conversion.
            /// </summary>
            public tbClientsDataTable() : base("tbClients",
                ("IdClient", typeof(long)), ("IdClientCyvelix", typeof(int)), ("Civilité", typeof(string)), ("Nom", typeof(string)),
                ("Prénom", typeof(string)), ("Téléphone", typeof(string)), ("Email", typeof(string)), ("DélaisRappel", typeof(int)))
            { }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new tbClientsRow(builder);
        }

        public class tbClientsRow : TypedRow
        {
            internal tbClientsRow(DataRowBuilder rb) : base(rb) { }

            public long IdClient { get => Get<long>("IdClient"); set => this["IdClient"] = value; }
            public int IdClientCyvelix { get => Get<int>("IdClientCyvelix"); set => this["IdClientCyvelix"] = value; }
            public string Civilité { get => Get<string>("Civilité"); set => this["Civilité"] = value; }
            public string Nom { get => Get<string>("Nom"); set => this["Nom"] = value; }
            public string Prénom { get => Get<string>("Prénom"); set => this["Prénom"] = value; }
            public string Téléphone { get => Get<string>("Téléphone"); set => this["Téléphone"] = value; }
            public string Email { get => Get<string>("Email"); set => this["Email"] = value; }
            public int DélaisRappel { get => Get<int>("DélaisRappel"); set => this["DélaisRappel"] = value; }
        }

        public class tbCompteDataTable : TypedTable<tbCompteRow>
        {
            /// <summary>
            /// The row class gives accessors for login, psw and eMail; IdCompte is read with
            /// row["IdCompte"].
            /// </summary>
            public tbCompteDataTable() : base("tbCompte",
                ("IdCompte", typeof(int)), ("login", typeof(string)), ("psw", typeof(byte[])), ("eMail", typeof(string)))
            { }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new tbCompteRow(builder);
        }

        public class tbCompteRow : TypedRow
        {
            internal tbCompteRow(DataRowBuilder rb) : base(rb) { }

            public string login { get => Get<string>("login"); set => this["login"] = value; }
            public byte[] psw { get => Get<byte[]>("psw"); set => this["psw"] = value; }
            public string eMail { get => Get<string>("eMail"); set => this["eMail"] = value; }
        }

        public class tbModèlesDataTable : TypedTable<tbModèlesRow>
        {
            public tbModèlesDataTable() : base("tbModèles",
                ("Id", typeof(long)), ("IdEmetteur", typeof(long)), ("TypeModèle", typeof(long)), ("Name", typeof(string)),
                ("Texte", typeof(string)), ("ParDéfaut", typeof(bool)), ("IsDeleted", typeof(bool)),
                ("CreatedAt", typeof(DateTime)), ("UpdatedAt", typeof(DateTime)))
            { }

            /// <summary>
            /// Adds a row built with this table's NewRow. DataRowCollection.Add throws
            /// ArgumentException for a row that belongs to another table or is already in this one.
            /// No primary key is declared, so two rows with the same Id are both accepted.
            /// </summary>
            public void AddtbModèlesRow(tbModèlesRow row) => Rows.Add(row);

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new tbModèlesRow(builder);
        }

        public class tbModèlesRow : TypedRow
        {
            internal tbModèlesRow(DataRowBuilder rb) : base(rb) { }

            public long Id { get => Get<long>("Id"); set => this["Id"] = value; }
            public long IdEmetteur { get => Get<long>("IdEmetteur"); set => this["IdEmetteur"] = value; }
            public long TypeModèle { get => Get<long>("TypeModèle"); set => this["TypeModèle"] = value; }
            public string Name { get => Get<string>("Name"); set => this["Name"] = value; }
            public string Texte { get => Get<string>("Texte"); set => this["Texte"] = value; }
            public bool ParDéfaut { get => Get<bool>("ParDéfaut"); set => this["ParDéfaut"] = value; }
            public bool IsDeleted { get => Get<bool>("IsDeleted"); set => this["IsDeleted"] = value; }
            public DateTime CreatedAt { get => Get<DateTime>("CreatedAt"); set => this["CreatedAt"] = value; }
            public DateTime UpdatedAt { get => Get<DateTime>("UpdatedAt"); set => this["UpdatedAt"] = value; }
        }

        public class tbTypeModèlesDataTable : TypedTable<tbTypeModèlesRow>
        {
            /// <summary>
            /// Six columns, all exposed by tbTypeModèlesRow.
            /// </summary>
            public tbTypeModèlesDataTable() : base("tbTypeModèles",
                ("Id", typeof(long)), ("TxtType", typeof(string)), ("Description", typeof(string)), ("DefaultText", typeof(string)),
                ("AutoCreate", typeof(bool)), ("Removable", typeof(bool)))
            { }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new tbTypeModèlesRow(builder);
        }

        public class tbTypeModèlesRow : TypedRow
        {
            internal tbTypeModèlesRow(DataRowBuilder rb) : base(rb) { }

            public long Id { get => Get<long>("Id"); set => this["Id"] = value; }
            public string TxtType { get => Get<string>("TxtType"); set => this["TxtType"] = value; }
            public string Description { get => Get<string>("Description"); set => this["Description"] = value; }
            public string DefaultText { get => Get<string>("DefaultText"); set => this["DefaultText"] = value; }
            public bool AutoCreate { get => Get<bool>("AutoCreate"); set => this["AutoCreate"] = value; }
            public bool Removable { get => Get<bool>("Removable"); set => this["Removable"] = value; }
        }

        public class tbChampFusionDataTable : TypedTable<tbChampFusionRow>
        {
            /// <summary>
            /// TxtType is column 0, but tbChampFusionRow gives accessors only for value,
            /// description and example; TxtType is read with row["TxtType"].
            /// </summary>
            public tbChampFusionDataTable() : base("tbChampFusion",
                ("TxtType", typeof(string)), ("value", typeof(string)), ("description", typeof(string)), ("example", typeof(string)))
            { }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new tbChampFusionRow(builder);
        }

        public class tbChampFusionRow : TypedRow
        {
            internal tbChampFusionRow(DataRowBuilder rb) : base(rb) { }

            /// <summary>
            /// Inside this setter, value is the implicit setter argument, not the property, so the
            /// line writes the assigned string into the "value" column.
            /// </summary>
            public string value { get => Get<string>("value"); set => this["value"] = value; }
            public string description { get => Get<string>("description"); set => this["description"] = value; }
            public string example { get => Get<string>("example"); set => this["example"] = value; }
        }
    }
}
