using System.Collections.Generic;
using System.Data;

namespace Telveren.Core.Data
{
    public interface IDatabase
    {
        string QuotePrefix { get; }

        string QuoteSuffix { get; }

        void ExecuteStatement(string statement);

        /// <summary>
        /// Runs a statement whose values are given as named parameters ("@name").
        /// </summary>
        void ExecuteStatement(string statement, Dictionary<string, object> parameters);

        /// <summary>
        /// Reads the rows of a query whose values are given as named parameters ("@name").
        /// </summary>
        DataTable GetDataTable(string sql, Dictionary<string, object> parameters);

        int LastInsertedId(string tableName);
    }
}
