/*
 * Exercises logging, translation, persistence mapping and the Bluetooth socket label, all without
 * UI. Three persistent test types carry database attributes that MappingTests reads back through
 * PersistentObject.GetPersistentType. Person refers to Team through team_id; Team lists its
 * members through the same column and its tags over the team_tag table. The logging tests capture
 * output in a StringWriter, a temporary file or in-memory loggers. Their levels are numbers, where
 * a lower number is more severe and a logger keeps messages at or below its own level.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telveren;
using Telveren.Bluetooth;
using Telveren.Core.Data;
using Telveren.Core.Language;
using Telveren.Core.Logging;
using Xunit;

namespace Telveren.Tests
{
    /// <summary>
    /// Generated long key, a column renamed to full_name, and a reference whose team_id column
    /// points at Team.Id.
    /// </summary>
    [DbTable(Name = "person")]
    public class Person : PersistentObject
    {
        [DbColumn(IsPrimaryKey = true, IsGeneratedKey = true)]
        public long Id { get; set; }

        [DbColumn(Name = "full_name")]
        public string Name { get; set; }

        [DbColumn]
        public bool Active { get; set; }

        [DbColumn]
        public DateTime? Born { get; set; }

        [DbReference(MyField = "team_id", ToField = "Id")]
        public Team Team { get; set; }
    }

    [DbTable(Name = "team")]
    public class Team : PersistentObject
    {
        [DbColumn(IsPrimaryKey = true, IsGeneratedKey = true)]
        public long Id { get; set; }

        [DbColumn]
        [DbView("Title")]
        public string Title { get; set; }

        /// <summary>
        /// Members match Team.Id against the person's team_id, ordered by full_name, with AutoSave
        /// set.
        /// </summary>
        [DbList(MyField = "Id", ToField = "team_id", OrderBy = "full_name", AutoSave = true)]
        public List<Person> Members { get; set; }

        /// <summary>
        /// Tags go over the team_tag table, from its team column to its tag column.
        /// </summary>
        [DbList(MyField = "Id", ToField = "Id", Over = "team_tag", OverFrom = "team", OverTo = "tag")]
        public List<Tag> Tags { get; set; }

        /// <summary>
        /// Note has no DbColumn and has caching disabled; the mapping test expects it to be absent
        /// from Properties.
        /// </summary>
        [System.ComponentModel.Browsable(false), PanInfoProperty(DisableCache = true), System.ComponentModel.Description("not cached")]
        public string Note { get; set; }
    }

    [DbTable(Name = "tag")]
    public class Tag : PersistentObject
    {
        /// <summary>
        /// Unlike the other two types, this key is not generated.
        /// </summary>
        [DbColumn(IsPrimaryKey = true)]
        public long Id { get; set; }

        [DbColumn]
        public string Label { get; set; }
    }

    public class LoggingTests
    {
        [Fact]
        public void ConsoleLoggerPrintsAtOrBelowItsLevel()
        {
            // Level 4 with message-only format: Warn prints the bare text, and Info is dropped.
            var logger = new ConsoleLogger("Test", 4) { Format = ConsoleLogger.DisplayFormat.MESSAGE };
            var output = new StringWriter();
            // Console.Out is swapped for a StringWriter and restored in finally, so a failing call
            // does not leave later output going into it.
            TextWriter old = Console.Out;
            Console.SetOut(output);
            try
            {
                logger.Warn("shown");
                logger.Info("dropped");
            }
            finally
            {
                Console.SetOut(old);
            }
            Assert.Equal("shown" + System.Environment.NewLine, output.ToString());
            Assert.Equal("Warning", logger.GetLogLevel().Name);
        }

        [Fact]
        public void FileLoggerAppendsLines()
        {
            // A GUID folder that does not exist yet, so the logger is expected to create it along
            // with an empty file.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + "/log.txt");
            var logger = new FileLogger("File", 9, file);
            logger.Error("first");
            logger.Notice("second");
            string[] lines = File.ReadAllLines(logger.Filename);
            Assert.Equal(2, lines.Length);
            // Each line ends with a tab and the message; the prefix before the tab is not checked.
            Assert.EndsWith("\tfirst", lines[0]);
            Assert.EndsWith("\tsecond", lines[1]);

            // past 5 MB the log moves to log_A.txt beside it
            File.AppendAllText(file, new string('x', 5000001));
            // This write triggers the move, so the fresh file holds only the third message.
            logger.Error("third");
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(file), "log_A.txt")));
            Assert.EndsWith("\tthird", File.ReadAllLines(file).Single());
        }

        [Fact]
        public void ContainerLoggerFansOutWithinItsLevel()
        {
            // The container at level 5 filters first, then each sub logger filters again. Error
            // passes both sub loggers, notice passes only the level 9 one, and the container stops
            // info.
            var container = new ContainerLogger("All", 5);
            var low = new MemLogger("Low", 3);
            var high = new MemLogger("High", 9);
            container.SubLogger.Add(low);
            container.SubLogger.Add(high);
            container.Error("error");
            container.Notice("notice");
            container.Info("info");
            Assert.Equal(new[] { "error" }, low.Logs.Values);
            Assert.Equal(new[] { "error", "notice" }, high.Logs.Values);
        }

        [Fact]
        public void DebugMessagesNeedDebugLogging()
        {
            var logger = new MemLogger("Mem", 9);
            // Level 9 alone does not make Debug record anything.
            logger.Debug("hidden");
            Assert.Empty(logger.Logs);
        }

        [Fact]
        public void LogExceptionWritesTheCauseChain()
        {
            // Even at level 0 the exception is recorded, and its text includes the inner exception
            // after "Caused by".
            var logger = new MemLogger("Mem", 0);
            logger.LogException(new InvalidOperationException("outer", new ArgumentException("inner")));
            string text = logger.Logs.Values.Single();
            Assert.Contains("InvalidOperationException: outer", text);
            Assert.Contains("Caused by ArgumentException: inner", text);
        }

        [Fact]
        public void LevelNamesAndUnknownLevels()
        {
            // Known levels have a name, and unknown ones fall back to "Level n". GetLogLevel
            // returns null for an unknown level.
            Assert.Equal("ERROR", AbstractLogger.GetLevelName(3));
            Assert.Equal("Level 12", AbstractLogger.GetLevelName(12));
            Assert.Null(new MemLogger("Mem", 12).GetLogLevel());
        }
    }

    public class TranslationTests
    {
        [Fact]
        public void TranslatorsSubstituteNamesAndPositions()
        {
            var translator = new DefaultTranslator();
            // ${name} placeholders take their values from the dictionary, and a null value prints
            // as NULL.
            Assert.Equal("Hallo Welt, NULL", translator.Translate("Hallo ${who}, ${none}", new Dictionary<string, object> { { "who", "Welt" }, { "none", null } }));
            // $1 and $2 take the positional arguments.
            Assert.Equal("2 von 5", translator._("$1 von $2", 2, 5));
            Assert.Equal("Seite", new CheckTranslator()._("Seite"));
            // This translator leaves plain text unchanged, and the placeholder result carries a
            // leading space.
            Assert.Equal(" a=1", new CheckTranslator().Translate("a=${x}", new Dictionary<string, object> { { "x", 1 } }));
        }

        [Fact]
        public void FormatsDatesAndCurrency()
        {
            ITranslator translator = new CheckTranslator();
            // The format members are reached through the abstract base; the keyboard layout is
            // read through the interface.
            var t = (AbstractTranslator)translator;
            Assert.Equal("24.12.2026", t.FormatDate(new DateTime(2026, 12, 24)));
            Assert.Equal("24.12.2026 18:30:05", t.FormatDateTime(new DateTime(2026, 12, 24, 18, 30, 5)));
            // DateTimeFormat leaves out the seconds that FormatDateTime shows.
            Assert.Equal("24.12.2026 18:30", new DateTime(2026, 12, 24, 18, 30, 5).ToString(t.DateTimeFormat));
            Assert.Equal("-", t.FormatDate(null));
            Assert.Equal("-", t.FormatDateTime(null));
            // Only the trailing space and euro sign are checked.
            Assert.EndsWith(" €", t.FormatCurrency(1234.5M));
            Assert.Equal("QWERTZ", translator.DefaultKeyboardLayout);
        }
    }

    public class MappingTests
    {
        [Fact]
        public void PersistentTypeReadsTheAttributes()
        {
            // Team has two DbColumn properties, one key, two lists and one view. Note and the
            // base's PersistentValues are kept out of Properties.
            PersistentType type = PersistentObject.GetPersistentType(typeof(Team));
            Assert.Equal("team", type.Table);
            Assert.Equal(new[] { "Id", "Title" }, type.DbColumns.Keys.Select(p => p.Name).OrderBy(n => n));
            Assert.Equal("Id", type.PrimeColumns.Keys.Single().Name);
            Assert.Equal(new[] { "Members", "Tags" }, type.DbLists.Keys.Select(p => p.Name).OrderBy(n => n));
            Assert.Equal("Title", type.DbViews.Keys.Single().Title);
            Assert.Equal("team_id", PersistentObject.GetPersistentType(typeof(Person)).DbReferences.Values.Single().MyField);
            Assert.DoesNotContain("PersistentValues", type.Properties.Keys);
            Assert.DoesNotContain("Note", type.Properties.Keys);
        }

        [Fact]
        public void PrimaryKeyWhereAndToSql()
        {
            var key = new PrimaryKey(new Dictionary<string, object> { { "id", 5 }, { "name", "O'Neil" } });
            // Columns are joined with AND, numbers stay bare, and a single quote inside a string
            // is doubled.
            Assert.Equal("id = 5 AND name = 'O''Neil'", key.Where);
            // Two keys built from equal values compare equal.
            Assert.Equal(key, new PrimaryKey(new Dictionary<string, object> { { "id", 5 }, { "name", "O'Neil" } }));
            // DBNull becomes NULL, true becomes 1, bytes become 0x plus lowercase hex, and an enum
            // becomes its number.
            Assert.Equal("NULL", PrimaryKey.ToSql(DBNull.Value));
            Assert.Equal("1", PrimaryKey.ToSql(true));
            Assert.Equal("1.5", PrimaryKey.ToSql(1.5));
            Assert.Equal("0x0aff", PrimaryKey.ToSql(new byte[] { 10, 255 }));
            Assert.Equal("2", PrimaryKey.ToSql(DayOfWeek.Tuesday));
        }

        [Fact]
        public void GetValueByPropertyColumnAndPath()
        {
            var person = new Person { Name = "Anna", Team = new Team { Title = "Blue" } };
            // A property name and a column name both work, and a path is accepted too; the
            // lower-case "team" still reaches the Team property.
            Assert.Equal("Anna", PersistentObject.GetValue(person, "Name"));
            Assert.Equal("Anna", PersistentObject.GetValue(person, "full_name"));
            Assert.Equal("Blue", PersistentObject.GetValue(person, "team.Title"));
            // A null object gives null.
            Assert.Null(PersistentObject.GetValue(null, "Name"));
        }

        [Fact]
        public void MergeFillsOnlyEmptyValues()
        {
            var person = new Person { Name = "Anna" };
            // Only empty values are filled: Name keeps its value and Born is taken from the other
            // object.
            person.MergeWith(new Person { Name = "Berta", Born = new DateTime(2000, 1, 1) });
            Assert.Equal("Anna", person.Name);
            Assert.Equal(new DateTime(2000, 1, 1), person.Born);
            // Merging with an object of another type throws.
            Assert.Throws<Exception>(() => person.MergeWith(new Team()));
        }
    }

    public class BluetoothTests
    {
        /// <summary>
        /// A fixed address and a settable connection flag let ToString be checked without a device.
        /// </summary>
        private class Scanner : BluetoothSocket
        {
            public bool IsConnected;
            public override string Address { get { return "A1"; } }
            public override bool Connected { get { return IsConnected; } }
        }

        [Fact]
        public void LabelShowsAddressAndState()
        {
            // The label is name(address) plus a state suffix, and the connected suffix replaces
            // the remembered one. A socket with only a name shows just the name.
            var socket = new Scanner { Name = "Scanner", KnownAddress = true };
            Assert.Equal("Scanner(A1) - Gemerkt", socket.ToString());
            socket.IsConnected = true;
            Assert.Equal("Scanner(A1) - Verbunden", socket.ToString());
            Assert.Equal("Plain", new BluetoothSocket { Name = "Plain" }.ToString());
        }
    }
}
