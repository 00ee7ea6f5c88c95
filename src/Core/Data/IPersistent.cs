/*
 * Declares what a persistent object exposes: its primary key, type, column values and WHERE
 * clause, state flags, and the calls that save, delete or refresh it.
 */
using System.Collections.Generic;

namespace Telveren.Core.Data
{
    public interface IPersistent
    {
        PrimaryKey PrimaryKey { get; }

        PersistentType PersistentType { get; }

        Dictionary<string, object> PersistentValues { get; }

        string PrimaryWhere { get; }

        bool IsInitialized { get; }

        bool IsPersistent { get; }

        bool HasGeneratedValue { get; }

        void Save();

        void Save(int depth);

        void Delete();

        void Refresh();
    }
}
