using System;
using System.Data;
using GarneLix.Root;

namespace GarneLix.mod
{
    /// <summary>
    /// 模块数据表
    /// </summary>
    [Serializable]
    public class DModData
    {
        public string name;
        public DataTable data;
        public bool isNewLine;

        public DModData()
        {
            name = "";
            data = null;
            isNewLine = false;
        }

        public DModData(ReadData rd)
        {
            name = "";
            data = null;
            isNewLine = false;
            name = rd.ReadString();
            if (rd.ReadString() == "table")
            {
                data = new DataTable();
                int cols = rd.ReadInt();
                int rows = rd.ReadInt();
                for (int i = 0; i < rows; i++)
                {
                    DataRow row = data.NewRow();
                    for (int j = 0; j < cols; j++)
                    {
                        string text = rd.ReadString();
                        if (i == 0)
                            data.Columns.Add(text);
                        else
                            row[j] = text;
                    }
                    if (i != 0)
                        data.Rows.Add(row);
                }
            }
            isNewLine = rd.ReadBool();
        }

        public byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aString(name, -1);
            if (data != null)
            {
                //第一行为列名
                wd.aString("table", -1);
                wd.aInt(data.Columns.Count, -1);
                wd.aInt(data.Rows.Count + 1, -1);
                for (int j = 0; j < data.Columns.Count; j++)
                {
                    wd.aString(data.Columns[j].ColumnName, -1);
                }
                for (int i = 0; i < data.Rows.Count; i++)
                {
                    for (int j = 0; j < data.Columns.Count; j++)
                    {
                        wd.aString(data.Rows[i][j].ToString(), -1);
                    }
                }
            }
            else
            {
                wd.aString("", -1);
            }
            wd.aBool(isNewLine, -1);
            return wd.getByts();
        }

        public override string ToString()
        {
            string names = "";
            int byteLength = System.Text.Encoding.Default.GetByteCount(name);
            int charLength = name.Length;
            float scale = charLength * 1.0f / byteLength * 1.0f;
            if (System.Text.Encoding.Default.GetByteCount(name) > 19)
                names = name.Substring(0, (int)(18.0f * scale)) + "..";
            else
                names = name;
            return names;
        }
    }
}
