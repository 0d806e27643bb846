/*
 * Builds the alias-qualified, comma-separated column list for a SELECT from a table name, an alias
 * and its columns.
 */
using System.Linq;


namespace Sage.BelviVan.VelbeLix.BDL.Data
{
	public class TableForSelect
	{
		public TableForSelect(string tableName, params string[] columns)
		{
			this.Columns = columns;
			this.TableName = tableName;
			this.Alias = tableName;
		}

		public string[] Columns { get; private set; }

		public string TableName { get; private set; }

		public string Alias { get; set; }

		public override string ToString()
		{
			// With alias "a" and columns Id, Name this yields "a.Id, a.Name"; the seedless
			// Aggregate throws when no columns were passed.
			return Columns.Select(c => this.Alias + "." + c).Aggregate((a, b) => a + ", " + b);
		}
	}
}
