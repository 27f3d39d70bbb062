/*
 * Drives Temo printers with the Thermal5V203 routing. It excludes the DrawerOpen table through
 * DontInheritTables and replaces the header encoding. The SO prefix here means vertical stretch
 * instead of bold, and centering always uses the full column width. headerPackSend and
 * headerPackRead reverse each other.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Modules.Core;
using Communication.Core;
using Communication.Thermal;


namespace Modules.Thermal
{
    public class Temo101 : Thermal5V203
    {

        #region Common

        public Temo101()
        {
            Temo101Link link = Temo101Link.Create();
            strName = link.Name;
            dataSet = new DataSet();
        }

        public override Link POSLink
        {
            get { return Temo101Link.Create(); }
        }


        public override List<CableSchemaDescription> CableSchemas
        {
            get
            {
                return new List<CableSchemaDescription> 
                {   CableSchemaDescription.GetSchema( typeof(Temo101),"images.TemoKomputer.gif", "Komputer", string.Empty ),
                };
            }
        }

        protected override List<string> DontInheritTables
        {
            get
            {
                return new List<string> 
                {   
                    //Thermal
                    "DrawerOpen",
                };

            }
        }

        public override DeviceVersion[] GetSupportedDevices()
        {
            return POSLink.SupportedDevices;
        }

        #endregion

        #region Header

        protected override List<IList<object>> headerPackSend(DataTable tab)
        {
            List<IList<object>> packet = new List<IList<object>>();
            IList<object> data = new List<object>();
            foreach (DataRow header in tab.Rows)
            {
                bool stretch = (Boolean)DataSetHelper.GetValue("header_verticalStretch", header, false);
                bool center = (Boolean)DataSetHelper.GetValue("header_center", header, false);
                string str = (string)DataSetHelper.GetValue("header_content", header, String.Empty);
                // The width is the "length" entry for header_content in the columnInfo table, and
                // 0 when there is none.
                int maxWidth = (int)DataSetHelper.GetColumnInfo(dataSet.Tables["columnInfo"], "header_content", "length", 0);
                if (center)
                {
                    // Unlike the base bold case, centering here never halves the width.
                    str = str.AddCenter(maxWidth);
                }
                if (stretch)
                {
                    // SO is added after centering, so the padding follows the SO marker, and the
                    // reader strips SO before testing for centering.
                    str = SO + str;
                }
                data.Add(str);
            }
            packet.Add(data);
            return packet;
        }


        protected override DataTable headerPackRead(DataTable table, List<IList<object>> header)
        {
            DataTable tmp = table.Copy();
            IList<object> dataCol = header.First();
            for (int i = 0; i < tmp.Rows.Count; i++)
            {
                bool stretch = false;
                bool center = false;
                string str = string.Empty;
                int maxWidth = (int)DataSetHelper.GetColumnInfo(dataSet.Tables["columnInfo"], "header_content", "length", 0);
                if (i < dataCol.Count)
                {
                    str = (String)dataCol[i];
                    // A leading SO means stretch. It is removed before IsCentered so only the
                    // padded text is tested against maxWidth.
                    stretch = str.Length > 0 && str[0] == SO;
                    if (stretch)
                    {
                        str = str.Remove(0, 1);

                    }
                    center = DataSetHelper.IsCentered(str, maxWidth);
                    if (center)
                    {
                        str = str.RemoveCenter();
                    }
                }
                tmp.Rows[i]["header_center"] = center;
                tmp.Rows[i]["header_content"] = str;
                tmp.Rows[i]["header_verticalStretch"] = stretch;
            }

            return tmp;
        }
        #endregion

    }//class Temo101
}
