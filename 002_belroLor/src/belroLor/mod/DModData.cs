/*
 * Reads one named data entry from a mod file: a name, a marker string and, when the marker
 * matches, a table. The counts give columns and then rows, and the first row holds the column
 * names. With 2 columns and 3 rows, six strings are read: two become headers and four fill two
 * DataRows. A trailing bool is always read.
 */
using System.Data;
using System.Runtime.CompilerServices;
using belroLor;

namespace belroLor.mod
{
	public class DModData
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DModData()
		{
			this.name = "";
			this.data = null;
			this.isNewLine = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DModData(IRWFile rd)
		{
			this.name = "";
			this.data = null;
			this.isNewLine = false;
			this.name = rd.ReadString();
			string a = rd.ReadString();
			bool flag = a == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4820);
			if (flag)
			{
				this.data = new DataTable();
				int num = rd.ReadInt();
				int num2 = rd.ReadInt();
				for (int i = 0; i < num2; i++)
				{
					DataRow dataRow = this.data.NewRow();
					for (int j = 0; j < num; j++)
					{
						string text = rd.ReadString();
						bool flag2 = i == 0;
						if (flag2)
						{
							this.data.Columns.Add(text);
						}
						else
						{
							dataRow[j] = text;
						}
					}
					bool flag3 = i != 0;
					if (flag3)
					{
						this.data.Rows.Add(dataRow);
					}
				}
			}
			this.isNewLine = rd.ReadBool();
		}

		public string name;

		public DataTable data;

		public bool isNewLine;
	}
}
