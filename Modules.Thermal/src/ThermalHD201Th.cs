/*
 * Declares a family of thermal printer driver classes that each narrow the inherited device list
 * by name and display-name substrings, and that choose their link factory and cable diagrams.
 * Constructors that create a link copy its name into strName and start an empty DataSet. The HD
 * drivers query the printer's paper width with prnwidthget (nonzero means 40 characters, zero
 * means 56), write it into every header row, and refuse to send a header whose width differs.
 * Other overrides send particular GetAll keys (progfiscid, AutoVat) to their own readers. Temo102
 * packs and unpacks header rows with centering and an SO stretch prefix.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using Communication.Core;
using Communication.Thermal;
using Modules.Core;

namespace Modules.Thermal
{
#pragma warning disable 1591 // Brak opisu XML
    public class ThermalAXL301Th : ThermalAHD201Th
    {
        public override DeviceVersion[] GetSupportedDevices()
        {
            // Any name containing THERMAL XL2 also contains THERMAL XL, so both XL and XL2 models
            // pass.
            return POSLink.SupportedDevices.Where(device => device.Name.Contains("THERMAL XL") || device.Name.Contains("THERMAL XL2")).ToArray();
        }

        public ThermalAXL301Th()
        {
        }
    }

    public class ThermalHD201Th : NR4610FVEJ201Th
    {
        public ThermalHD201Th()
        {
        }

		public override DeviceVersion[] GetSupportedDevices()
		{
			return POSLink.SupportedDevices.Where(a => a.Name.Contains("THERMAL HD")).ToArray();
		}
	}

    public class ThermalAHD201Th : NR4610FVEJ201Th
    {
        public ThermalAHD201Th()
        {
            // The link is created only for its name; POSLink builds a fresh instance on each read.
            var link = ThermalAHD201ThLink.Create();
            strName = link.Name;
            dataSet = new DataSet();
        }

		/// <summary>
		/// A single Thermal5V203 diagram describes the computer-to-printer cable.
		/// </summary>
		public override List<CableSchemaDescription> CableSchemas { get { return new List<CableSchemaDescription> { CableSchemaDescription.GetSchema(typeof (Thermal5V203), "images.ThermalKomputer.gif", "Komputer", "Kabel łączący komputer z drukarkami THERMAL") }; } }

		public override Link POSLink { get { return ThermalAHD201ThLink.Create(); } }

		public override DeviceVersion[] GetSupportedDevices()
		{
			// The filter is the same as in ThermalHD201Th, but it runs over the device list of
			// ThermalAHD201ThLink.
			return POSLink.SupportedDevices.Where(device => device.Name.Contains("THERMAL HD")).ToArray();
		}
	}

    public class ThermalHDFVEJ201 : NR4610FVEJ201
    {
        public ThermalHDFVEJ201() { }

		public override List<CableSchemaDescription> CableSchemas { get { return new List<CableSchemaDescription> { CableSchemaDescription.GetSchema(typeof (Thermal5V203), "images.ThermalKomputer.gif", "Komputer", "Kabel łączący komputer z drukarkami THERMAL") }; } }

		public override DeviceVersion[] GetSupportedDevices()
		{
			// Display names containing BILET are left to ThermalHDFVEJ202Ticket, which selects
			// exactly those.
			return POSLink.SupportedDevices.Where(a => a.Name.Contains("THERMAL HD") && !a.DisplayName.Contains("BILET")).ToArray();
		}

		protected override DataTable GetHeader(DataTable intab)
		{
			return GetHeaderWithWidth(intab);
		}

		protected virtual DataTable GetHeaderWithWidth(DataTable intab)
		{
			// The width is written into every row of the base result, replacing whatever was read;
			// intab is used only for its table name, to resolve the width column.
			var width = ReadPaperWidth();
			var result = base.GetHeader(intab);
			var name = DataSetHelper.GetColumnName(intab.TableName, "width");
			foreach (DataRow row in result.Rows)
				row[name] = width;
			return result;
		}

		protected override CommResult SendHeader(DataTable table)
		{
			return SendHeaderWithWidth(table);
		}

		protected virtual CommResult SendHeaderWithWidth(DataTable table)
		{
			var width = ReadPaperWidth();
			var name = DataSetHelper.GetColumnName(table.TableName, "width");
			// Only the first row's width is compared. The table needs at least one row and the
			// cell must hold an int, or the index or the cast throws.
			var value = (int)table.Rows[0][name];
			// For example, a header prepared for 56 characters while the printer reports 40
			// returns an error asking the user to change the settings and retry, and
			// base.SendHeader is not called.
			if (value != width)
				return CommResult.GetError(String.Format(
					"Wybrana szerokość papieru ({0} znaków) różni się od ustawień drukarki ({1} znaków).\r\nZmień ustawienia i ponów transmisję.",
					value, width));
			return base.SendHeader(table);
		}

		protected virtual int ReadPaperWidth()
		{
			// Runs prnwidthget with no parameters and takes the first value of the first returned
			// list.
			var width = (int)Get("prnwidthget", (ListDictionary)null)[0][0];
			// The printer is queried again on every call; a reply of 1 gives 40 characters and a
			// reply of 0 gives 56.
			return width != 0 ? 40 : 56;
		}
	}

    public class NR4610FVEJ201 : TH230FVEJ101
    {
        public NR4610FVEJ201()
        {
            var link = NR4610FVEJ201Link.Create();
            strName = link.Name;
            dataSet = new DataSet();
        }

        public override Link POSLink
        {
            get { return NR4610FVEJ201Link.Create(); }
        }

		public override DeviceVersion[] GetSupportedDevices()
        {
            // 4610-1NR FV EJ with major version 2 or higher belongs here, while version 1 goes to
            // TH230FVEJ101. BILET display names are excluded for TRIO, TEMO HS and NIXDORF models
            // so that the ticket drivers keep them.
            return POSLink.SupportedDevices.Where(a => (a.Name.Contains("4610-1NR FV EJ") && a.MajorVersion >= 2) || 
                                                       (a.Name.Contains("THERMAL XL") && !a.Name.Contains("THERMAL XL2") ) ||
                                                       (a.Name.Contains("TRIO") && !a.DisplayName.Contains("BILET")) ||
													   (a.Name.Contains("TEMO HS") && !a.DisplayName.Contains("BILET")) ||
													   (a.Name.Contains("POSPAY")) ||
													   (a.Name.Contains("THERMAL FV EJ")) ||
													   (a.Name.Contains("THERMAL FV")) ||
													   (a.Name.Contains("NIXDORF TH230+ FV EJ") && !a.DisplayName.Contains("BILET"))).ToArray();
        }

		protected override DataTable GetAll(DataTable table, string what)
		{
			// progfiscid is read by its own order instead of the base routine; every other key
			// falls through to base.GetAll.
			if (what == "progfiscid")
				return GetProgFiscId(table);
			return base.GetAll(table, what);
		}

		protected virtual DataTable GetProgFiscId(DataTable table)
		{
			// ordersReadAll maps the key to the device order, and the returned lists are merged
			// into a row of table.
			var data = Get(ordersReadAll["progfiscid"]);
			return DataSetHelper.MergeListsIntoRow(table, data);
		}

		protected override DataTable statusExPackRead(DataTable table, string what)
		{
			var data = Get(ordersReadAll[what]);
			// Only the fourth returned list is reshaped, so data must hold at least four lists and
			// that list must not be empty.
			var line = data[3];
			// line is the same list object held in data, so the merge below sees the trimmed
			// values.
			line.RemoveAt(0);
			// Items are dropped from the end until 19 remain. For example, 23 items become 22
			// after the first removal and then 19; a list already at 19 or fewer is left alone.
			while (line.Count > 19)
				line.RemoveAt(line.Count - 1);
			return DataSetHelper.MergeListsIntoRow(table, data);
		}
    }

    public class NR4610FVEJ201Th : NixdorfFVEJTh
    {
        public NR4610FVEJ201Th()
        {
            var link = NR4610FVEJ201ThLink.Create();
            strName = link.Name;
            dataSet = new DataSet();
        }

        public override Link POSLink
        {
            get { return NR4610FVEJ201ThLink.Create(); }
        }

		public override DeviceVersion[] GetSupportedDevices()
		{
			// Unlike NR4610FVEJ201, TRIO and TEMO HS are not filtered by BILET, and any TH230+ FV
			// EJ name matches, not only the NIXDORF one.
			return POSLink.SupportedDevices.Where(a => (a.Name.Contains("4610-1NR FV EJ") && a.MajorVersion >= 2) || 
													   (a.Name.Contains("THERMAL XL") && !a.Name.Contains("THERMAL XL2")) ||
                                                       (a.Name.Contains("TRIO")) ||
													   (a.Name.Contains("TEMO HS")) ||
													   (a.Name.Contains("POSPAY")) ||
													   (a.Name.Contains("THERMAL FV EJ")) ||
													   (a.Name.Contains("THERMAL FV")) ||
													   (a.Name.Contains("TH230+ FV EJ"))).ToArray();
		}

		protected override DataTable GetAll(DataTable table, string what)
		{
			// This class derives from NixdorfFVEJTh, not NR4610FVEJ201, so the progfiscid routing
			// is repeated here.
			if (what == "progfiscid")
				return GetProgFiscId(table);
			return base.GetAll(table, what);
		}

		protected virtual DataTable GetProgFiscId(DataTable table)
		{
			var data = Get(ordersReadAll["progfiscid"]);
			return DataSetHelper.MergeListsIntoRow(table, data);
		}
    }

    public class ThermalFV301 : ThermalFV302
    {
        public ThermalFV301()
        {
            var link = ThermalFV302Link.Create();
            strName = link.Name;
            dataSet = new DataSet();
        }

        public override DeviceVersion[] GetSupportedDevices()
        {
            // The display name must match exactly, not as a substring, so only THERMAL HS 1.01
            // qualifies.
            return POSLink.SupportedDevices.Where(device => device.DisplayName == "THERMAL HS 1.01").ToArray();
        }
    }


	public class ThermalHDFVEJ202Ticket : ThermalHDFVEJ201
	{
		public override DeviceVersion[] GetSupportedDevices()
		{
			// This is the ticket counterpart of ThermalHDFVEJ201: the same THERMAL HD names, but
			// only with BILET in the display name.
			return POSLink.SupportedDevices.Where(a => a.Name.Contains("THERMAL HD") && a.DisplayName.Contains("BILET")).ToArray();
		}
    }


	public class ThermalXL101 : ThermalHDFVEJ101
	{
		public ThermalXL101()
		{
		}

		public override DeviceVersion[] GetSupportedDevices()
		{
			// Devices are picked by the (XL marker in the display name rather than by name.
			return POSLink.SupportedDevices.Where(a => a.DisplayName.Contains("(XL")).ToArray();
		}

		protected override DataTable GetHeader(DataTable intab)
		{
			// Replaces the width-reading GetHeaderWithWidth inherited from ThermalHDFVEJ101 with
			// the variant without width.
			return GetHeaderWithoutWidth(intab);
		}

        protected override List<string> DontInheritTables
        {
            get
            {
                var ignored = base.DontInheritTables;
                // PrnWidth is added to the base exclusions so that table is not inherited.
                ignored.Add("PrnWidth");
                return ignored;
            }
        }

		protected override CommResult SendHeader(DataTable table)
		{
			// Skips the paper-width comparison that ThermalHDFVEJ101.SendHeaderWithWidth would
			// make.
			return SendHeaderWithoutWidth(table);
		}
	}

    public class Temo102 : TemoHSFVEJ101Th
    {
        public Temo102()
        {
            var link = Temo102Link.Create();
            strName = link.Name;
            dataSet = new DataSet();
        }

        public override Link POSLink
        {
            get { return Temo102Link.Create(); }
        }

		public override DeviceVersion[] GetSupportedDevices()
		{
		    // Every device the Temo102 link reports is accepted, with no filtering.
		    return POSLink.SupportedDevices;
		}

        public override List<CableSchemaDescription> CableSchemas
        {
			get
			{
				// Two connections are offered: RS-232 with the Temo101 diagram, and USB with no
				// diagram.
				return new List<CableSchemaDescription>
				{
				    CableSchemaDescription.GetSchema(typeof (Temo101), "images.TemoKomputer.gif", "Komputer RS-232", string.Empty),
                    new CableSchemaDescription { Description = "Kabel USB A -> mini B", Label = "Komputer USB" },
				};
			}
        }

        protected override List<string> DontInheritTables
        {
            // Replaces the base list instead of extending it, so statusEJ is the only exclusion.
            get { return new List<string> { "statusEJ" }; }
        }

        protected override List<IList<object>> headerPackSend(DataTable tab)
        {
            // All header rows go into a single output line, one string per row, in row order.
            var output = new List<IList<object>>();
            var outputLine = new List<object>();

            foreach (DataRow row in tab.Rows)
            {
                var verticalStretch = (bool)DataSetHelper.GetValue("header_verticalStretch", row, false);
                var center = (bool)DataSetHelper.GetValue("header_center", row, false);
                var header = (string)DataSetHelper.GetValue("header_content", row, String.Empty);

                // length is the content width from columnInfo, 0 when unset; it does not depend on
                // the row.
                var length = (int)DataSetHelper.GetColumnInfo(this.dataSet.Tables["columnInfo"], "header_content", "length", 0);

                if (center)
                    header = DataSetHelper.AddCenter(header, length);

                // Centering is applied before the SO prefix, so headerPackRead has to strip SO
                // before testing for centering.
                if (verticalStretch)
                    header = SO + header;

                outputLine.Add(header);
            }
            output.Add(outputLine);
            return output;
        }

        protected override DataTable headerPackRead(DataTable table, List<IList<object>> header)
        {
            // Works on a copy, so the caller's table is unchanged; only the first line of header
            // is read.
            var result = table.Copy();
            var headerLine = header.First();
            for (int i = 0; i < result.Rows.Count; i++)
            {
                bool verticalStretch = false, center = false;
                string value = String.Empty;
                var length = (int)DataSetHelper.GetColumnInfo(this.dataSet.Tables["columnInfo"], "header_content", "length", 0);
                // Rows beyond the received entries get empty content with both flags false; for
                // example, 5 rows and 3 entries leave rows 3 and 4 blank.
                if (i < headerLine.Count)
                {
                    // Each entry must be a string, or the cast throws.
                    value = (string)headerLine[i];
                    // A leading SO marks vertical stretch and is removed first, which reverses the
                    // order used by headerPackSend.
                    verticalStretch = (value.Length > 0 && value[0] == SO);
                    if (verticalStretch)
                        value = value.Remove(0, 1);
                    // Centering is not sent as a separate flag; it is inferred from the text and
                    // length.
                    center = DataSetHelper.IsCentered(value, length);
                    if (center)
                        value = DataSetHelper.RemoveCenter(value);
                }

                result.Rows[i]["header_center"] = center;
                result.Rows[i]["header_content"] = value;
                result.Rows[i]["header_verticalStretch"] = verticalStretch;
            }
            return result;
        }
    }

    public class ThermalHDFVEJ101 : ThermalFVEJ101
    {
        public ThermalHDFVEJ101()
        {
        }

		public override DeviceVersion[] GetSupportedDevices()
		{
		    // Matches only THERMAL HD FV EJ names.
		    return POSLink.SupportedDevices.Where(a => a.Name.Contains("THERMAL HD FV EJ")).ToArray();
		}

		protected override DataTable GetHeader(DataTable intab)
		{
			// Uses the same width handling as ThermalHDFVEJ201, but on the ThermalFVEJ101 line;
			// ThermalXL101 overrides this entry point and SendHeader.
			return GetHeaderWithWidth(intab);
		}

		protected virtual DataTable GetHeaderWithWidth(DataTable intab)
		{
			var width = ReadPaperWidth();
			var result = base.GetHeader(intab);
			var name = DataSetHelper.GetColumnName(intab.TableName, "width");
			foreach (DataRow row in result.Rows)
				row[name] = width;
			return result;
		}

		protected override CommResult SendHeader(DataTable table)
		{
			return SendHeaderWithWidth(table);
		}

		protected virtual CommResult SendHeaderWithWidth(DataTable table)
		{
			var width = ReadPaperWidth();
			var name = DataSetHelper.GetColumnName(table.TableName, "width");
			// The table must have at least one row whose width cell holds an int.
			var value = (int)table.Rows[0][name];
			if (value != width)
				return CommResult.GetError(String.Format(
					"Wybrana szerokość papieru ({0} znaków) różni się od ustawień drukarki ({1} znaków).\r\nZmień ustawienia i ponów transmisję.",
					value, width));
			return base.SendHeader(table);
		}

		protected virtual int ReadPaperWidth()
		{
			var width = (int)Get("prnwidthget", (ListDictionary)null)[0][0];
			// A nonzero reply gives 40 characters and zero gives 56, queried afresh on each call.
			return width != 0 ? 40 : 56;
		}
	}

    public class ThermalHSTFEJ101Th : ThermalAEJ401Th
    {
		public ThermalHSTFEJ101Th()
        {
            // Only the link differs from ThermalAEJ401Th.
            var link = ThermalHSTFEJ101ThLink.Create();
            strName = link.Name;
            dataSet = new DataSet();
        }

		public override Link POSLink
		{
			get { return ThermalHSTFEJ101ThLink.Create(); }
		}
    }

	public class ThermalAEJ402Th : ThermalAEJ401Th
	{
		public ThermalAEJ402Th()
        {
            var link = ThermalAEJ401ThLink.Create();
            strName = link.Name;
            dataSet = new DataSet();
        }

		public override Link POSLink
		{
			get { return ThermalAEJ401ThLink.Create(); }
		}

		/// <summary>
		/// A single Thermal5V203 diagram describes the computer-to-printer cable.
		/// </summary>
		public override List<CableSchemaDescription> CableSchemas { get { return new List<CableSchemaDescription> { CableSchemaDescription.GetSchema(typeof (Thermal5V203), "images.ThermalKomputer.gif", "Komputer", "Kabel łączący komputer z drukarkami THERMAL") }; } }

		public override DeviceVersion[] GetSupportedDevices()
		{
			// A minor version above 1 qualifies whatever the name; minor version 1 passes only
			// with (XL in the display name.
			return POSLink.SupportedDevices.Where(a => a.MinorVersion > 1 || a.DisplayName.Contains("(XL")).ToArray();
		}
	}

    public class ThermalFV303 : ThermalFV302
    {
        public ThermalFV303()
        {
            // ThermalFVEJ101Link supplies both the driver name and POSLink.
            var link = ThermalFVEJ101Link.Create();
            strName = link.Name;
            dataSet = new DataSet();
        }

		public override Link POSLink { get { return ThermalFVEJ101Link.Create(); } }

        public override DeviceVersion[] GetSupportedDevices()
        {
            // Accepts display names containing THERMAL FV 3.03 or THERMAL FV 3.04.
            return POSLink.SupportedDevices.Where(a => a.DisplayName.Contains("THERMAL FV 3.03") || a.DisplayName.Contains("THERMAL FV 3.04")).ToArray();
        }
    }


    public class ThermalFV303Th : ThermalFV302Th
    {
        public ThermalFV303Th()
        {
            var link = ThermalFVEJ101ThLink.Create();
            strName = link.Name;
            dataSet = new DataSet();
        }

		public override Link POSLink { get { return ThermalFVEJ101ThLink.Create(); } }

		public override DeviceVersion[] GetSupportedDevices()
		{
            return POSLink.SupportedDevices.Where(a => a.DisplayName.Contains("THERMAL FV 3.03") || a.DisplayName.Contains("THERMAL FV 3.04")).ToArray();
		}

		protected override DataTable GetAll(DataTable table, string what)
		{
			// AutoVat goes to a dedicated reader; every other key goes to base.GetAll.
			if (what == "AutoVat")
				return AutoVatRead(table, what);
			return base.GetAll(table, what);
		}

		protected virtual DataTable AutoVatRead(DataTable table, string what)
		{
			var paramList = new List<IList<object>>();
			// The first row of table, as it stands, is sent as the only parameter list, so table
			// needs at least one row.
			paramList.Add(new List<object>(table.Rows[0].ItemArray));
			var execResult = Get(ordersReadAll[what], paramList);
			var listResult = execResult[0];
			// The result is built in a copy, so the caller's table is unchanged.
			var tab = table.Copy();
			var r = tab.Rows[0];
			// More than nine items means the device returned the settings: column 0 becomes true
			// and values from index 1 are copied into the row from column 1. For example, 10 items
			// give true plus the copy; 9 or fewer give false, and the other columns keep the
			// values that were sent.
			if (listResult.Count > 9)
			{
				r[0] = true;
				DataSetHelper.CopyToRow(r, 1, listResult, 1, 9);
				return tab;
			}
			else
			{
				r[0] = false;
				return tab;
			}
		}
	}

    public class NixdorfFVEJTh : TemoHSFVEJ101Th
    {
        public NixdorfFVEJTh()
        {
        }

		public override DeviceVersion[] GetSupportedDevices()
		{
		    // Takes TH230+ FV EJ models and the first major version of 4610-1NR FV EJ; version 2
		    // and later goes to NR4610FVEJ201Th.
		    return POSLink.SupportedDevices.Where(a => a.Name.Contains("TH230+ FV EJ") || (a.Name.Contains("4610-1NR FV EJ") && a.MajorVersion == 1)).ToArray();
		}

        public override List<CableSchemaDescription> CableSchemas { get
        {
			// The diagram is looked up under the NixdorfFVEJTh type.
			return new List<CableSchemaDescription> {CableSchemaDescription.GetSchema(typeof (NixdorfFVEJTh), "images.NixdorfKomputer.gif", "Komputer", "Kabel łączący komputer z drukarkami"),};
        } }
    }

    public class TemoHSFVEJ101Th : ThermalFVEJ101Th
    {
        public TemoHSFVEJ101Th()
        {
        }

		public override DeviceVersion[] GetSupportedDevices()
		{
		    // Matches only TEMO HS FV EJ names.
		    return POSLink.SupportedDevices.Where(a => a.Name.Contains("TEMO HS FV EJ")).ToArray();
		}

        public override List<CableSchemaDescription> CableSchemas
        { // USB
            // Offers a USB cable description only, without a diagram image.
            get { return new List<CableSchemaDescription> { new CableSchemaDescription { Description = "Kabel USB A -> mini B", Label = "Komputer" }, }; }
        }
    }

    public class TH230FVEJ101 : ThermalFVEJ101
    {
		public override DeviceVersion[] GetSupportedDevices()
        {
            // Takes NIXDORF TH230+ FV EJ models and 4610-1NR FV EJ major version 1; version 2 and
            // later goes to NR4610FVEJ201.
            return POSLink.SupportedDevices.Where(a => a.Name.Contains("NIXDORF TH230+ FV EJ") || (a.Name.Contains("4610-1NR FV EJ") && a.MajorVersion == 1)).ToArray();
        }

        public override List<CableSchemaDescription> CableSchemas
        {
			// This non-Th driver reuses the diagram registered under NixdorfFVEJTh.
			get { return new List<CableSchemaDescription> {CableSchemaDescription.GetSchema(typeof (NixdorfFVEJTh), "images.NixdorfKomputer.gif", "Komputer", "Kabel łączący komputer z drukarkami"),}; }
        }
    }

    public class TemoHSFVEJ101 : ThermalFVEJ101
    {
        public TemoHSFVEJ101()
        {
        }

		public override DeviceVersion[] GetSupportedDevices()
		{
		    // Matches only TEMO HS FV EJ names, like TemoHSFVEJ101Th but on the ThermalFVEJ101
		    // line.
		    return POSLink.SupportedDevices.Where(a => a.Name.Contains("TEMO HS FV EJ")).ToArray();
		}

        public override List<CableSchemaDescription> CableSchemas
        { // USB
            // Offers a USB cable description only, without a diagram image.
            get { return new List<CableSchemaDescription> { new CableSchemaDescription { Description = "Kabel USB A -> mini B", Label = "Komputer" }, }; }
        }
    }
#pragma warning restore 1591 // Brak opisu XML
}
