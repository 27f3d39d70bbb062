/*
 * Client classes for a family of cash registers, all built on Bingo301, which derives from
 * POSClient. Each model picks its link factory and name, may narrow the supported devices by a
 * name filter, lists its cable schemas and may exclude tables through DontInheritTables. SendAll
 * and GetAll send the "header" table through the virtual headerPackSend and headerPackRead pair as
 * a single packet, and every other table through the generic list conversion. There are two header
 * layouts: boolean stretch flags followed by texts (Bingo301, Bingo201, Mobile102, Perfekt101), or
 * texts alone with centering encoded in the padding (Bingo101, ECR101).
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Communication.Bingo;
using Communication.Core;
using Modules.Core;

#endregion

namespace Modules.Bingo
{
    /// <summary>
    /// Uses the text-only header layout, in which the centering flag is not sent but is encoded in
    /// the content through padding. The constructor replaces dataSet with a new, empty DataSet.
    /// </summary>
    [AvailableInLite]
    public class Bingo101 : Bingo301
    {
        public Bingo101()
        {
            Bingo101Link link = Bingo101Link.Create();
            strName = link.Name;
            dataSet = new DataSet();
        }

        /// <summary>
        /// Calls Bingo101Link.Create on every access, including each call to GetSupportedDevices.
        /// </summary>
        public override Link POSLink
        {
            get { return Bingo101Link.Create(); }
        }

        /// <summary>
        /// Bingo201 lists only "inspection", so the two models differ here only by "groups".
        /// </summary>
        protected override List<string> DontInheritTables
        {
            get { return new List<string> {"inspection", "groups"}; }
        }

        /// <summary>
        /// string.Contains is ordinal and case-sensitive, so a device whose name has "Bingo Std" in
        /// different letter case is left out.
        /// </summary>
        public override DeviceVersion[] GetSupportedDevices()
        {
            return POSLink.SupportedDevices.Where(a => a.Name.Contains("BINGO STD")).ToArray();
        }

        /// <summary>
        /// metoda przygotowuje pole nagłówka do wysłania,
        /// </summary>
        /// <param name="tab">tab składa się z dwóch kolumn, pierwszą jest czy wyśrodkowany, drugą jest treść</param>
        protected override List<IList<object>> headerPackSend(DataTable tab)
        {
            // The packet is a list with one inner list that holds one string per header row, in
            // row order. A row marked as centered is padded by AddCenter to the width stored for
            // "header_content" in columnInfo.
            var header = new List<IList<object>>();

            IList<object> head_txt = new List<object>();

            foreach (DataRow row in tab.Rows)
            {
                var center = (bool) DataSetHelper.GetValue("header_center", row, false);
                string content = (string) DataSetHelper.GetValue("header_content", row, string.Empty);
                // The width is looked up again for each row, though it is the same every time, and
                // it defaults to 0 when columnInfo has no entry.
                var max = (int) DataSetHelper.GetColumnInfo(dataSet.Tables["columnInfo"],
                                                             "header_content", "length", 0);
                if (center)
                {
                    content = DataSetHelper.AddCenter(content, max);
                }
                head_txt.Add(content);
            }
            var inner = new List<object>();
            inner.AddRange(head_txt);
            header.Add(inner);
            return header;
        }

        /// <summary>
        /// Rows come from a copy of the model's header table, so the result always has that table's
        /// row count. Texts are matched to rows by position, and rows past the end of the packet
        /// get false and an empty string. For example, three rows and the packet ["A","B"] give a
        /// third row of (false, ""). An empty packet list makes First throw.
        /// </summary>
        protected override DataTable headerPackRead(List<IList<object>> header)
        {
            DataTable tab = dataSet.Tables["header"].Copy();

            IList<object> head_txt = header.First();
            for (int x = 0; x < tab.Rows.Count; x++)
            {
                var center = false;
                var content = string.Empty;

                if (x < head_txt.Count)
                {
                    content = (string) head_txt[x];
                    var max = (int) DataSetHelper.GetColumnInfo(dataSet.Tables["columnInfo"], "header_content",
                                                                 "length", 0);
                    // Centering is inferred from the padding alone, using the same width as
                    // headerPackSend, so a text sent uncentered that happens to match the padding
                    // pattern reads back as centered.
                    center = DataSetHelper.IsCentered(content, max);
                    if (center) content = DataSetHelper.RemoveCenter(content);
                }

                tab.Rows[x]["header_center"] = center;
                tab.Rows[x]["header_content"] = content;
            }
            return tab;
        }
    }

    /// <summary>
    /// Keeps the flags-then-texts header layout of Bingo301. Only the link, the name, the fresh
    /// DataSet and the excluded tables differ.
    /// </summary>
    public class Bingo201 : Bingo301
    {
        public Bingo201()
        {
            Bingo201Link link = Bingo201Link.Create();
            strName = link.Name;
            dataSet = new DataSet();
        }

        public override Link POSLink
        {
            get { return Bingo201Link.Create(); }
        }

        protected override List<string> DontInheritTables
        {
            get { return new List<string> {"inspection"}; }
        }
    }

    [AvailableInLite]
    public class Bingo301 : POSClient
    {
        /// <summary>
        /// Unlike the subclasses, this constructor does not assign dataSet, so it keeps whatever
        /// the POSClient constructor left there.
        /// </summary>
        public Bingo301()
        {
            Bingo301Link link = Bingo301Link.Create();
            strName = link.Name;
        }

        public override Link POSLink
        {
            get { return Bingo301Link.Create(); }
        }

        public override List<CableSchemaDescription> CableSchemas
        {
            get
            {
                // Each access builds a new list. Every entry, here and in the subclasses, passes
                // typeof(Bingo301), so all the descriptions are tied to this type.
                return new List<CableSchemaDescription>
                           {
                               CableSchemaDescription.GetSchema(typeof (Bingo301), "images.BingoKomputer.gif",
                                                                 "Komputer",
                                                                 "Kabel łączący komputer z kasami\nPOSNET BINGO, ECR, PREFEKT, MOBILE"),
                               CableSchemaDescription.GetSchema(typeof (Bingo301), "images.BingoSkaner.gif", "Skaner",
                                                                 "Kabel łączący kasę ze skanerem"),
                               CableSchemaDescription.GetSchema(typeof (Bingo301), "images.BingoAngel.gif",
                                                                 "Waga Angel", "Kabel łączący kasę z wagą ANGEL"),
                               CableSchemaDescription.GetSchema(typeof (Bingo301), "images.BingoBerkel.gif",
                                                                 "Waga Berkel", "Kabel łączący kasę z wagą BERKEL")
                           };
            }
        }

        protected override CommResult SendAll(DataTable table, string where)
        {
            // The header is packed into a single packet and sent with Send. Every other key goes
            // through the table-based SendAll overload, with the order looked up in ordersSend
            // under the same key.
            if (where == "header")
            {
                return Send(ordersSend[where], headerPackSend(table));
            }
            return SendAll(ordersSend[where], table);
        }

        protected override DataTable GetAll(DataTable table, string what)
        {
            // The read order is issued with a null argument, and the raw list is converted
            // afterwards depending on the key.
            List<IList<object>> data = Get(ordersReadAll[what], null);
            if (what == "header")
            {
                return headerPackRead(data);
            }
            // Copying and then clearing keeps the caller's columns without touching the caller's
            // table, so the returned table holds only the rows the device sent.
            var ret = table.Copy();
            ret.Rows.Clear();
            ListToDataTable(data, ret);
            return ret;
        }

        /// <summary>
        /// metoda przygotowuje pole nagłówka do wysłania,
        /// </summary>
        /// <param name="tab">tab składa się z dwóch kolumn, pierwszą jest czy rozciągnięty, a drugą jest treść</param>
        protected virtual List<IList<object>> headerPackSend(DataTable tab)
        {
            // For the rows (true,"A") and (false,"B") the single inner list is [true, false, "A",
            // "B"]. All flags come first, so the reader finds the texts at half the length.
            // Missing cells default to false and an empty string.
            var header = new List<IList<object>>();

            IList<object> head_txt = new List<object>();
            IList<object> head_vert = new List<object>();

            foreach (DataRow row in tab.Rows)
            {
                var head_verticalStretch = (bool) DataSetHelper.GetValue("header_verticalStretch", row, false);
                var content = (string) DataSetHelper.GetValue("header_content", row, string.Empty);

                head_vert.Add(head_verticalStretch);
                head_txt.Add(content);
            }
            var inner = new List<object>();
            inner.AddRange(head_vert);
            inner.AddRange(head_txt);
            header.Add(inner);
            return header;
        }

        /// <summary>
        /// metoda przygotowuje pole nagłówka do odczytu, umieszcza do "table", zwraca "table"
        /// </summary>
        protected virtual DataTable headerPackRead(List<IList<object>> header)
        {
            // The copy keeps the schema and row count of the model's header table. The packet holds
            // one flag per line the device keeps, then as many texts, so half its length is the
            // offset to the texts.
            DataTable tab = dataSet.Tables["header"].Copy();

            IList<object> head_txt = header.First();
            for (int x = 0; x < tab.Rows.Count; x++)
            {
                bool vert = false;
                var content = string.Empty;

                // With 3 table rows and the packet [true, false, "A", "B"], the half-length is 2.
                // Row 0 gets (true,"A"), row 1 gets (false,"B"), and row 2 keeps the defaults. A
                // cell that is not a bool or a string makes the cast throw.
                if (x < head_txt.Count / 2)
                {
                    vert = (bool) head_txt[x];
                    content = (string) head_txt[x + head_txt.Count / 2];
                }

                tab.Rows[x]["header_content"] = content;
                tab.Rows[x]["header_verticalStretch"] = vert;
            }
            return tab;
        }
    }

    /// <summary>
    /// Inherits the centered, text-only header layout and the "inspection"/"groups" exclusions from
    /// Bingo101, and uses the same link. It differs only by its cable schemas and its device
    /// filter.
    /// </summary>
    public class ECR101 : Bingo101
    {
        public ECR101()
        {
            Bingo101Link link = Bingo101Link.Create();
            strName = link.Name;
            dataSet = new DataSet();
        }

        public override Link POSLink
        {
            get { return Bingo101Link.Create(); }
        }

        public override List<CableSchemaDescription> CableSchemas
        {
            get
            {
                return new List<CableSchemaDescription>
                           {
                               CableSchemaDescription.GetSchema(typeof (Bingo301), "images.BingoKomputer.gif",
                                                                 "Komputer",
                                                                 "Kabel łączący komputer z kasami\nPOSNET BINGO, ECR, PREFEKT, MOBILE"),
                               CableSchemaDescription.GetSchema(typeof (Bingo301), "images.ECRAngel.gif",
                                                                 "Waga Angel", "Kabel łączący kasę z wagą ANGEL"),
                               CableSchemaDescription.GetSchema(typeof (Bingo301), "images.ECRMedesa.gif",
                                                                 "Waga Medesa", "Kabel łączący kasę z wagą Medesa")
                           };
            }
        }

        public override DeviceVersion[] GetSupportedDevices()
        {
            // Keeps the devices whose name contains "ECR", case-sensitive, in place of Bingo101's
            // "BINGO STD" filter.
            return POSLink.SupportedDevices.Where(a => a.Name.Contains("ECR")).ToArray();
        }
    }

    /// <summary>
    /// Inherits everything from Bingo301, including the cable schemas, the header layout and the
    /// table handling. Only the link, the name and the fresh DataSet change.
    /// </summary>
    public class Mobile102 : Bingo301
    {
        public Mobile102()
        {
            Mobile102Link link = Mobile102Link.Create();
            strName = link.Name;
            dataSet = new DataSet();
        }

        public override Link POSLink
        {
            get { return Mobile102Link.Create(); }
        }
    }

    /// <summary>
    /// Derives from Bingo101 for its other behaviour, such as excluding "inspection" and "groups",
    /// but overrides both header methods to go back to the flags-then-texts layout.
    /// </summary>
    public class Perfekt101 : Bingo101
    {
        public Perfekt101()
        {
            Perfekt101Link link = Perfekt101Link.Create();
            strName = link.Name;
            dataSet = new DataSet();
        }

        public override Link POSLink
        {
            get { return Perfekt101Link.Create(); }
        }

        public override List<CableSchemaDescription> CableSchemas
        {
            get
            {
                return new List<CableSchemaDescription>
                           {
                               CableSchemaDescription.GetSchema(typeof (Bingo301), "images.BingoKomputer.gif",
                                                                 "Komputer",
                                                                 "Kabel łączący komputer z kasami\nPOSNET BINGO, ECR, PREFEKT, MOBILE"),
                               CableSchemaDescription.GetSchema(typeof (Bingo301), "images.PerfektMedesa.gif",
                                                                 "Waga Medesa", "Kabel łączący kasę z wagą Medesa")
                           };
            }
        }

        public override DeviceVersion[] GetSupportedDevices()
        {
            // Returns the link's full device list, which undoes the "BINGO STD" filter inherited
            // from Bingo101.
            return POSLink.SupportedDevices;
        }

        /// <summary>
        /// Matches Bingo301.headerPackSend. The override is needed because Bingo101, the direct
        /// base, replaced that method with the centered text-only packing.
        /// </summary>
        protected override List<IList<object>> headerPackSend(DataTable tab)
        {
            var header = new List<IList<object>>();

            IList<object> head_txt = new List<object>();
            IList<object> head_vert = new List<object>();

            foreach (DataRow row in tab.Rows)
            {
                var head_verticalStretch = (bool) DataSetHelper.GetValue("header_verticalStretch", row, false);
                var content = (string) DataSetHelper.GetValue("header_content", row, string.Empty);

                head_vert.Add(head_verticalStretch);
                head_txt.Add(content);
            }

            var inner = new List<object>();
            inner.AddRange(head_vert);
            inner.AddRange(head_txt);
            header.Add(inner);
            return header;
        }

        /// <summary>
        /// Mirrors Bingo301.headerPackRead: flags in the first half, texts in the second half, and
        /// defaults for rows past the half-length. Without this override, Bingo101 would read the
        /// packet as centered texts.
        /// </summary>
        protected override DataTable headerPackRead(List<IList<object>> header)
        {
            DataTable tab = dataSet.Tables["header"].Copy();

            IList<object> head_txt = header.First();
            for (int x = 0; x < tab.Rows.Count; x++)
            {
                bool vert = false;
                var content = string.Empty;

                if (x < head_txt.Count / 2)
                {
                    vert = (bool) head_txt[x];
                    content = (string) head_txt[x + head_txt.Count / 2];
                }

                tab.Rows[x]["header_content"] = content;
                tab.Rows[x]["header_verticalStretch"] = vert;
            }
            return tab;
        }
    }
}
