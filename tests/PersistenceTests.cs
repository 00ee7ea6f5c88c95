/*
 * Tests the persistence layer against throwaway SQLite files. Each test gets a new class instance,
 * whose constructor builds a database from a semicolon-separated script and points
 * Globals.DataManager at it, and whose Dispose disconnects it, so no test sees another's rows. The
 * tests cover loading through generated SELECT statements, dirty tracking on save, delete and
 * refresh, resolving references and m-n lists, primary-key equality, SQL literals and errors, and
 * objects whose DbTable names another data manager. Account and Login are declared here to
 * exercise that second manager, which is looked up by the string "Globals.UserManager".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telveren;
using Telveren.Core.Data;
using Xunit;

namespace Telveren.Tests
{
    /// <summary>
    /// Rows are stored through the manager named by the string in the attribute, not through
    /// Globals.DataManager; Login is a non-generated key, so callers set it before saving.
    /// </summary>
    [DbTable(Name = "account", DataManager = "Globals.UserManager")]
    public class Account : PersistentObject
    {
        [DbColumn(IsPrimaryKey = true)]
        public string Login { get; set; }

        /// <summary>
        /// RelationsUseTheManagerTheyName expects setting this column on a saved account to leave
        /// IsDirty false.
        /// </summary>
        [DbColumn(IgnoreDirtyFlag = true)]
        public DateTime? LastSeen { get; set; }

        [DbColumn]
        public double Balance { get; set; }
    }

    /// <summary>
    /// Stored through the default manager, while its Account reference matches the account column
    /// to Account.Login through Globals.UserManager, so the two ends can sit in different
    /// databases.
    /// </summary>
    [DbTable(Name = "login")]
    public class Login : PersistentObject
    {
        [DbColumn(IsPrimaryKey = true)]
        public long Id { get; set; }

        [DbReference(MyField = "account", ToField = "Login", DataManager = "Globals.UserManager")]
        public Account Account { get; set; }
    }

    public class PersistenceTests : IDisposable
    {
        private readonly SqliteDatabase db;

        /// <summary>
        /// Creates a GUID-named file in the temp folder and runs each piece of the script split on
        /// ';', skipping blank pieces such as the one after a trailing semicolon. Splitting is
        /// plain text, so a script must keep ';' out of its literals. KeyboardTests uses it too.
        /// </summary>
        public static SqliteDatabase CreateDatabase(string sql)
        {
            var db = new SqliteDatabase(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db"));
            foreach (string statement in sql.Split(';'))
            {
                if (statement.Trim() != "")
                    db.ExecuteStatement(statement);
            }
            return db;
        }

        /// <summary>
        /// Seeds one team, two persons on team 1 (the first active, the second not), tags 1 and 2,
        /// and one link from team 1 to tag 1; later tests query by these AUTOINCREMENT Ids. Person
        /// maps its name to full_name and its team to team_id.
        /// </summary>
        public PersistenceTests()
        {
            db = CreateDatabase(@"CREATE TABLE team (Id INTEGER PRIMARY KEY AUTOINCREMENT, Title VARCHAR(255));
                CREATE TABLE person (Id INTEGER PRIMARY KEY AUTOINCREMENT, full_name VARCHAR(255), Active BOOLEAN, Born DATETIME, team_id INTEGER);
                CREATE TABLE tag (Id INTEGER PRIMARY KEY, Label VARCHAR(50));
                CREATE TABLE team_tag (team INTEGER, tag INTEGER);
                INSERT INTO team (Title) VALUES ('Blue');
                INSERT INTO person (full_name, Active, team_id) VALUES ('Berta', 1, 1);
                INSERT INTO person (full_name, Active, team_id) VALUES ('Anna', 0, 1);
                INSERT INTO tag VALUES (1, 'fast'); INSERT INTO tag VALUES (2, 'red');
                INSERT INTO team_tag VALUES (1, 1)");
            // Types that name no manager, such as the Person objects saved below, write through
            // this default.
            Globals.DataManager = new DataManager(db);
        }

        public void Dispose()
        {
            db.Disconnect();
        }

        /// <summary>
        /// Ordering by Id keeps index 0 as the first seeded row and index 1 as the second, which
        /// the tests index into.
        /// </summary>
        private List<Person> People()
        {
            return db.Query<Person>(PersistentObject.createSelectStatement(db, typeof(Person)) + " ORDER BY Id");
        }

        /// <summary>
        /// Loaded objects are persistent and clean, and the generated SELECT quotes the mapped
        /// column names in mapping order.
        /// </summary>
        [Fact]
        public void LoadsObjectsWithQuery()
        {
            List<Person> people = People();
            Assert.Equal(new[] { "Berta", "Anna" }, people.Select(p => p.Name));
            Assert.True(people[0].Active);
            Assert.True(people[0].IsPersistent);
            Assert.False(people[0].IsDirty);
            Assert.Equal("SELECT \"Id\", \"full_name\", \"Active\", \"Born\", \"team_id\" FROM person", PersistentObject.createSelectStatement(db, typeof(Person)));
        }

        /// <summary>
        /// A new object starts dirty; its first save inserts it and takes the generated Id, 3 after
        /// the two seed rows. Each later save updates the row, every save clears the dirty flag,
        /// and the birth date round-trips through DATETIME.
        /// </summary>
        [Fact]
        public void SavesNewAndChangedObjects()
        {
            var person = new Person { Name = "Carl", Born = new DateTime(1990, 5, 17) };
            Assert.True(person.IsDirty);
            person.Save();
            Assert.Equal(3, person.Id);
            Assert.True(person.IsPersistent);
            Assert.False(person.IsDirty);

            person.Name = "Carla";
            Assert.True(person.IsDirty);
            person.Save();
            Assert.False(person.IsDirty);
            Assert.Equal("Carla", db.GetValueByQuery("SELECT full_name FROM person WHERE Id = 3"));
            Assert.Equal(new DateTime(1990, 5, 17), People()[2].Born);
        }

        /// <summary>
        /// Delete removes the row and marks the object as deleted; Refresh reloads the row changed
        /// by raw SQL and leaves the object clean.
        /// </summary>
        [Fact]
        public void DeletesAndRefreshes()
        {
            List<Person> people = People();
            people[1].Delete();
            Assert.True(people[1].HasBeenDeleted);
            Assert.Equal(1, db.Count("person", null));

            db.ExecuteStatement("UPDATE person SET full_name = 'Bea' WHERE Id = 1");
            people[0].Refresh();
            Assert.Equal("Bea", people[0].Name);
            Assert.False(people[0].IsDirty);
        }

        /// <summary>
        /// Resolving the person loads its team; resolving that team fills its members and tags and
        /// keeps the person's team reference pointing at the same object.
        /// </summary>
        [Fact]
        public void ResolvesReferencesAndLists()
        {
            Person berta = People()[0];
            berta.ResolveRelations();
            Assert.Equal("Blue", berta.Team.Title);

            Team team = berta.Team;
            team.ResolveRelations();
            Assert.Equal(new[] { "Anna", "Berta" }, team.Members.Select(p => p.Name));
            Assert.Same(team, berta.Team);
            Assert.Equal(new[] { "fast" }, team.Tags.Select(t => t.Label));
        }

        /// <summary>
        /// Swapping tag 1 for tag 2 and saving leaves team 1 with a single link row, to tag 2.
        /// </summary>
        [Fact]
        public void SavingAnOverListWritesItsTable()
        {
            Team team = db.Query<Team>(PersistentObject.createSelectStatement(db, typeof(Team))).Single();
            team.ResolveRelations();
            Tag red = db.Query<Tag>(PersistentObject.createSelectStatement(db, typeof(Tag)) + " WHERE Id = 2").Single();
            team.Tags.RemoveAt(0);
            team.Tags.Add(red);
            team.Save();
            Assert.Equal(2L, db.GetValueByQuery("SELECT tag FROM team_tag WHERE team = 1"));
            Assert.Equal(1, db.Count("team_tag", null));

            // a loaded team whose lists were never resolved writes the tag it is given
            Team again = db.Query<Team>(PersistentObject.createSelectStatement(db, typeof(Team))).Single();
            again.Tags = db.Query<Tag>(PersistentObject.createSelectStatement(db, typeof(Tag)) + " WHERE Id = 1");
            again.Save();
            Assert.Equal(2, db.Count("team_tag", null));
        }

        [Fact]
        public void SavingWritesTheRowsTheRulesName()
        {
            // a new object's m-n list is written
            var red = new Team { Title = "Red", Tags = db.Query<Tag>(PersistentObject.createSelectStatement(db, typeof(Tag)) + " WHERE Id = 2") };
            // One team was seeded, so the new team gets Id 2, which the link row is looked up by.
            red.Save();
            Assert.Equal(2L, db.GetValueByQuery("SELECT tag FROM team_tag WHERE team = 2"));

            // an item taken out of an AutoSave list without AutoDelete keeps its row
            Team blue = db.Query<Team>(PersistentObject.createSelectStatement(db, typeof(Team)) + " WHERE Id = 1").Single();
            blue.ResolveRelations();
            blue.Members.RemoveAt(0);
            blue.Save();
            Assert.Equal(2, db.Count("person", null));

            // ForceUpdate writes the columns without a change; the lazy reference stays
            Person berta = People()[0];
            db.ExecuteStatement("UPDATE person SET full_name = 'Bea' WHERE Id = 1");
            // The raw UPDATE changed the row behind the object; reading back the loaded name shows
            // that the save wrote every column although nothing was dirty.
            berta.ForceUpdate = true;
            berta.Save();
            Assert.Equal("Berta", db.GetValueByQuery("SELECT full_name FROM person WHERE Id = 1"));
            Assert.Equal(1L, db.GetValueByQuery("SELECT team_id FROM person WHERE Id = 1"));

            // a reference cleared after ResolveRelations(true) is written
            Person anna = People()[1];
            // Passing true loads the team, so clearing it counts as a change; team_id is written
            // as NULL and read back as DBNull.Value.
            anna.ResolveRelations(true);
            anna.Team = null;
            Assert.True(anna.IsDirty);
            anna.Save();
            Assert.Equal(DBNull.Value, db.GetValueByQuery("SELECT team_id FROM person WHERE Id = 2"));

            // a changed stored key is saved, and a REAL column reads back the double it holds
            SqliteDatabase users = CreateDatabase("CREATE TABLE account (Login VARCHAR(20) PRIMARY KEY, LastSeen DATETIME, Balance REAL)");
            Globals.UserManager = new DataManager(users);
            // The finally disconnects the second database even when an assertion fails.
            try
            {
                var account = new Account { Login = "anna", Balance = 3.14 };
                account.Save();
                Assert.Equal(3.14, account.Balance);
                Assert.False(account.IsDirty);
                // The key changes after the row exists; the save still reaches the stored row,
                // which then reads back with the new key, and the object is clean again.
                account.Login = "berta";
                account.Save();
                Assert.False(account.IsDirty);
                Assert.Equal("berta", users.GetValueByQuery("SELECT Login FROM account"));
            }
            finally
            {
                users.Disconnect();
            }
        }

        /// <summary>
        /// Two loads of one row are distinct instances, but they are equal through ==, Equals and
        /// GetHashCode by primary key. PrimaryWhere renders the condition "Id = 1". A Team with the
        /// same Id is not equal, so the type takes part in the comparison, and PrimaryKey's ==
        /// works with null operands.
        /// </summary>
        [Fact]
        public void PrimaryKeysOfTwoLoadsAreEqual()
        {
            Person first = People()[0];
            Person again = People()[0];
            Assert.NotSame(first, again);
            Assert.True(first == again);
            Assert.Equal(first, again);
            Assert.Equal(first.GetHashCode(), again.GetHashCode());
            Assert.NotEqual(first, People()[1]);
            Assert.Equal("Id = 1", first.PrimaryWhere);
            Assert.True(first.PrimaryKey.Equals(again));
            Assert.False(first.PrimaryKey.Equals(new Team { Id = 1 }));
            PrimaryKey none = null;
            Assert.True(none == null);
            Assert.True(first.PrimaryKey != null);
        }

        /// <summary>
        /// ToSql doubles a single quote inside quotes, writes 2.5 with a dot, and throws
        /// TelverenDatabaseException for a DateTime; statement errors carry the SQLite message as
        /// InnerException.
        /// </summary>
        [Fact]
        public void DatabaseRulesAndErrors()
        {
            Assert.True(db.TableExists("person"));
            Assert.False(db.TableExists("missing"));
            Assert.Equal("'it''s'", db.ToSql("it's"));
            Assert.Equal("2.5", db.ToSql(2.5));
            Assert.Throws<TelverenDatabaseException>(() => db.ToSql(DateTime.Now));
            var error = Assert.Throws<TelverenDatabaseException>(() => db.ExecuteStatement("SELECT * FROM missing"));
            Assert.Contains("no such table", error.InnerException.Message);
            Assert.Equal(2, db.EntityQuery<int>("SELECT COUNT(*) FROM person"));
            Assert.True(db.Ping());

            // a failing save, delete or load reaches the caller
            Person anna = People()[1];
            // Leaving out the full_name column makes mapping into Person fail with
            // TelverenDataException. Once the table is dropped, Save and Delete throw, and a
            // failed Delete leaves HasBeenDeleted false.
            Assert.Throws<TelverenDataException>(() => db.Query<Person>("SELECT Id, Active, Born, team_id FROM person"));
            db.ExecuteStatement("DROP TABLE person");
            anna.Name = "Ann";
            Assert.Throws<TelverenDatabaseException>(() => anna.Save());
            Assert.Throws<TelverenDatabaseException>(() => anna.Delete());
            Assert.False(anna.HasBeenDeleted);
        }

        /// <summary>
        /// GetInstance resolves a manager by its name string and throws TelverenDataException for
        /// an unknown one. Saving the account writes only to the second database, and the default
        /// gets no account table. The login table is added to the default database here, and
        /// resolving it finds the account in the other one.
        /// </summary>
        [Fact]
        public void RelationsUseTheManagerTheyName()
        {
            SqliteDatabase users = CreateDatabase("CREATE TABLE account (Login VARCHAR(20) PRIMARY KEY, LastSeen DATETIME, Balance REAL)");
            Globals.UserManager = new DataManager(users);
            try
            {
                Assert.Same(Globals.UserManager, DataManager.GetInstance("Globals.UserManager"));
                var account = new Account { Login = "anna" };
                Assert.Same(Globals.UserManager, account.DataManager);
                account.Save();
                Assert.Equal(1, users.Count("account", null));
                Assert.False(db.TableExists("account"));

                account.LastSeen = DateTime.Today;
                Assert.False(account.IsDirty);

                db.ExecuteStatement("CREATE TABLE login (Id INTEGER PRIMARY KEY, account VARCHAR(20)); INSERT INTO login VALUES (1, 'anna')");
                Login login = db.Query<Login>(PersistentObject.createSelectStatement(db, typeof(Login))).Single();
                login.ResolveRelations();
                Assert.Equal("anna", login.Account.Login);
                Assert.Throws<TelverenDataException>(() => DataManager.GetInstance("Globals.Nothing"));
            }
            finally
            {
                users.Disconnect();
            }
        }
    }
}
