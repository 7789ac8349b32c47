/*
 * Converts between DataTable rows, typed dock objects and JSON text using JavaScriptSerializer.
 * Row mappers read fixed column names from a DataRow, turn each value into a string and trim
 * trailing blanks. The Get...Obj and Get...String methods deserialize or serialize one object per
 * call with a fresh serializer. GetHeaders walks a table and hands each row to GetHeader, whereas
 * GetDetails maps its columns inline. The class keeps no state between calls, so its methods can
 * be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.Script.Serialization;

namespace DockLibrary
{
    class DataPro
    {
        /// <summary>
        /// Builds one dictionary per row keyed by column name, so the JSON is an array of objects
        /// whose property names are the column names. A table with no rows serializes to an empty
        /// array, and a null table throws when Rows is read.
        /// </summary>
        public string GetString(DataTable dt){
            JavaScriptSerializer js = new JavaScriptSerializer();
            List<Dictionary<String, Object>> rows = new List<Dictionary<String, Object>>();
            Dictionary<String, Object> row;

            foreach (DataRow dr in dt.Rows)
            {
                row = new Dictionary<String, Object>();

                { // get each col
                    foreach (DataColumn dc in dt.Columns)
                    {
                        // DataTable column names are unique within a table, so Add never meets a
                        // repeated key and each row dictionary gets exactly one entry per column.
                        row.Add(dc.ColumnName, dr[dc]);                        
                    }
                }
                // end get each col

                rows.Add(row);

            }

            string jsonString = js.Serialize(rows);

            return jsonString;
        }

        public HdrDoorInfoObject GetHdrDoorInfoObj(string data)
        {
            var json = new JavaScriptSerializer();

            // JSON property names are matched to the public properties of the target type; the
            // same pattern repeats in the deserializers below.
            return json.Deserialize<HdrDoorInfoObject>(data);
        }

        public HdrUnitToDoorObject GetHdrUnitToDoorObj(string data)
        {
            var json = new JavaScriptSerializer();

            return json.Deserialize<HdrUnitToDoorObject>(data);
        }

        public HdrTripInfoObject GetHdrTripInfoObj(string data)
        {
            var json = new JavaScriptSerializer();

            return json.Deserialize<HdrTripInfoObject>(data);
        }

        public DockHeaderObject GetHeaderObj(string data)
        {
            var json = new JavaScriptSerializer();

            return json.Deserialize<DockHeaderObject>(data);
        }

        public DockDetailObject GetDetailObj(string data)
        {
            var json = new JavaScriptSerializer();

            return json.Deserialize<DockDetailObject>(data);
        }

        public DockExceptObject GetExceptObj(string data)
        {
            var json = new JavaScriptSerializer();

            return json.Deserialize<DockExceptObject>(data);
        }

        public string GetHeaderString(DockHeaderObject obj)
        {
            var json = new JavaScriptSerializer();

            // Serializes the object's public properties into one JSON object; the three methods
            // below do the same for their own types.
            return json.Serialize(obj);
        }

        public string GetDetailString(DockDetailObject obj)
        {
            var json = new JavaScriptSerializer();

            return json.Serialize(obj);
        }

        public string GetExceptString(DockExceptObject obj)
        {
            var json = new JavaScriptSerializer();

            return json.Serialize(obj);
        }

        public string GetDoorString(DockDoorObject obj)
        {
            var json = new JavaScriptSerializer();

            return json.Serialize(obj);
        }

        public List<DockHeaderObject> GetHeaders(DataTable dt)
        {
            // A null or empty table yields null rather than an empty list, so callers must test
            // for null before iterating.
            if ((dt == null) || (dt.Rows.Count == 0))
                return null;

            List<DockHeaderObject> list = new List<DockHeaderObject>();

            foreach (DataRow dr in dt.Rows)
            {
                DockHeaderObject obj = GetHeader(dr);
                list.Add(obj);
            }

            return list;
        }

        public DockHeaderObject GetHeader(DataRow dr)
        {
            DockHeaderObject obj = new DockHeaderObject();

            // Indexing by a column name the table lacks throws, so every column from here to
            // CHKCOMP must be present. A DBNull value becomes an empty string through ToString,
            // and TrimEnd drops trailing blanks, so "D01   " becomes "D01".
            obj.Crhctrl = dr["CRHCTRL"].ToString().TrimEnd();
            obj.Puhtrm = dr["PUHTRM"].ToString().TrimEnd();
            obj.Puhpuu = dr["PUHPUU"].ToString().TrimEnd();
            obj.Puhtrp = dr["PUHTRP"].ToString().TrimEnd();
            obj.Puhdat = dr["PUHDAT"].ToString().TrimEnd();
            obj.Puhdrv = dr["PUHDRV"].ToString().TrimEnd();
            obj.Pudate = dr["PUDATE"].ToString().TrimEnd();
            obj.Optime = dr["OPTIME"].ToString().TrimEnd();
            obj.Totshp = dr["TOTSHP"].ToString().TrimEnd();
            obj.Opdoor = dr["OPDOOR"].ToString().TrimEnd();
            obj.Totpcs = dr["TOTPCS"].ToString().TrimEnd();
            obj.Totwht = dr["TOTWHT"].ToString().TrimEnd();
            obj.Totskd = dr["TOTSKD"].ToString().TrimEnd();
            obj.Loadflag = dr["LOADFLAG"].ToString().TrimEnd();
            obj.Chkcomp = dr["CHKCOMP"].ToString().TrimEnd();
            // The four HDOCK columns are optional: if one is missing, the exception is swallowed
            // and that property keeps whatever default the object gives it.
            try
            {
                obj.Hdockin = dr["HDOCKIN"].ToString().TrimEnd();
            }
            catch { }
            try
            {
                obj.Hdocktm = dr["HDOCKTM"].ToString().TrimEnd();
            }
            catch { }
            try
            {
                obj.Hdockout = dr["HDOCKOUT"].ToString().TrimEnd();
            }
            catch { }
            try
            {
                obj.Hdockoutt = dr["HDOCKOUTT"].ToString().TrimEnd();
            }
            catch { }

            return obj;
        }

        public List<DockDetailObject> GetDetails(DataTable dt)
        {
            // Same null-instead-of-empty rule as GetHeaders.
            if ((dt == null) || (dt.Rows.Count == 0))
                return null;

            List<DockDetailObject> list = new List<DockDetailObject>();

            foreach (DataRow dr in dt.Rows)
            {
                // Each row is mapped inline rather than through a single-row helper, and every
                // column is required, so one missing column aborts the whole list with an
                // exception.
                DockDetailObject obj = new DockDetailObject();

                obj.Crdctrl = dr["CRDCTRL"].ToString().TrimEnd();
                obj.Puhtrm = dr["PUHTRM"].ToString().TrimEnd();
                obj.Cddtrm = dr["CDDTRM"].ToString().TrimEnd();
                obj.Puhpuu = dr["PUHPUU"].ToString().TrimEnd();
                obj.Puhtrp = dr["PUHTRP"].ToString().TrimEnd();
                obj.Puhdat = dr["PUHDAT"].ToString().TrimEnd();
                // The column name keeps its '#' in the lookup, while the property is named
                // PhproNo.
                obj.PhproNo = dr["PHPRO#"].ToString().TrimEnd();
                obj.Optndr = dr["OPTNDR"].ToString().TrimEnd();
                obj.Phtpcs = dr["PHTPCS"].ToString().TrimEnd();
                obj.Phtwgt = dr["PHTWGT"].ToString().TrimEnd();
                obj.Crdtype = dr["CRDTYPE"].ToString().TrimEnd();
                obj.Crduser = dr["CRDUSER"].ToString().TrimEnd();
                obj.Crddate = dr["CRDDATE"].ToString().TrimEnd();
                obj.Crdtime = dr["CRDTIME"].ToString().TrimEnd();
                obj.Crdevice = dr["CRDEVICE"].ToString().TrimEnd();
                obj.Cdexcod = dr["CDEXCOD"].ToString().TrimEnd();

                list.Add(obj);
            }

            return list;
        }

        public DockDoorObject GetDoor(DataRow dr)
        {
            DockDoorObject obj = new DockDoorObject();

            // All three columns are required; a missing one throws, and values are trimmed the
            // same way as in GetHeader.
            obj.Crctrl = dr["CRCTRL"].ToString().TrimEnd();
            obj.Crunit = dr["CRUNIT"].ToString().TrimEnd();
            obj.Crdes = dr["CRDES"].ToString().TrimEnd();

            return obj;
        }

        public DockExceptObject GetExcept(DataRow dr)
        {
            DockExceptObject obj = new DockExceptObject();

            // Maps one exception row; unlike the header mapper, no column here is optional, so any
            // absent column throws to the caller.
            obj.Cdecrtl = dr["CDECRTL"].ToString().TrimEnd();
            obj.Cdepro = dr["CDEPRO"].ToString().TrimEnd();
            obj.Cdeunit = dr["CDEUNIT"].ToString().TrimEnd();
            obj.Cdelod = dr["CDELOD"].ToString().TrimEnd();
            obj.Cdexcod = dr["CDEXCOD"].ToString().TrimEnd();
            obj.Cdeskid = dr["CDESKID"].ToString().TrimEnd();
            obj.Cdepcs = dr["CDEPCS"].ToString().TrimEnd();
            obj.Cdewgt = dr["CDEWGT"].ToString().TrimEnd();
            obj.Cdeuser = dr["CDEUSER"].ToString().TrimEnd();
            obj.Cdedate = dr["CDEDATE"].ToString().TrimEnd();
            obj.Cdetime = dr["CDETIME"].ToString().TrimEnd();
            obj.Cdevice = dr["CDEVICE"].ToString().TrimEnd();

            return obj;
        }
    }
}
