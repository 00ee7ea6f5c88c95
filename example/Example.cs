/*
 * A calling program of the library, as short as it can be: it sets the library's globals, keeps
 * one task record in a SQLite file of its own and edits it on a TelverenDefaultForm.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Telveren;
using Telveren.Core.Data;
using Telveren.Core.Language;
using Telveren.Core.Logging;
using Telveren.Gui.Controls;
using Telveren.Gui.Forms;
using Telveren.Gui.Forms.Popup;

/// <summary>
/// Maps the class to the table "task" that Main creates when it is missing.
/// </summary>
[DbTable(Name = "task")]
public class Task : PersistentObject
{
    /// <summary>
    /// IsGeneratedKey makes DataManager.Save leave Id out of the INSERT and then set it from the
    /// database's last inserted id, matching the AUTOINCREMENT column.
    /// </summary>
    [DbColumn(IsPrimaryKey = true, IsGeneratedKey = true)]
    public long Id { get; set; }

    [DbColumn]
    public string Title { get; set; }

    [DbColumn]
    public bool Done { get; set; }

    [DbColumn]
    public DateTime? Due { get; set; }

    [DbColumn]
    public string Priority { get; set; }
}

public class TaskForm : TelverenDefaultForm
{
    public TaskForm(Task task)
    {
        var list = new TelverenList { Location = new Point(0, 0), Size = mainPanel.Size };
        mainPanel.Controls.Add(list);
        list.PersistentObject = task;
        // The first argument matches a Task property name.
        list.MapTextBox("Title", "Aufgabe");
        list.MapCheckBox("Done", "Erledigt");
        list.MapDateTime("Due", "Fällig am");
        list.MapComboBox("Priority", "Priorität", new List<string> { "niedrig", "normal", "hoch" });

        var save = new TelverenButtonSmall { Text = "Speichern", Location = new Point(340, 10), Size = new Size(120, 44) };
        save.Click += delegate
        {
            list.Save();
            InformationPopup.Show("Gespeichert", "Die Aufgabe ist gespeichert.");
        };
        footerPanel.Controls.Add(save);
        // Added last to the footer panel, and brought to the top of its z-order there.
        save.BringToFront();
    }
}

static class Example
{
    [STAThread]
    static void Main(string[] args)
    {
        Globals.Translator = new CheckTranslator();
        Globals.Logger = new ConsoleLogger("Example", 4);
        Globals.SystemEnvironment = new SystemEnvironment();

        // The database file is the first command-line argument, or example.db when none is given.
        var db = new SqliteDatabase(args.Length > 0 ? args[0] : "example.db");
        if (!db.TableExists("task"))
        {
            // Runs only when the table is missing; its column names match the Task property names.
            db.ExecuteStatement("CREATE TABLE task (Id INTEGER PRIMARY KEY AUTOINCREMENT, Title VARCHAR(255), Done BOOLEAN, Due DATETIME, Priority VARCHAR(20))");
        }
        Globals.DataManager = new DataManager(db);

        List<Task> tasks = db.Query<Task>(PersistentObject.createSelectStatement(db, typeof(Task)));
        // Only the first stored row is edited; an empty table yields a new task with a default
        // title and priority.
        Task task = tasks.Count > 0 ? tasks[0] : new Task { Title = "Erste Aufgabe", Priority = "normal" };
        if (!task.IsPersistent)
            task.Save();

        var form = new TaskForm(task);
        // The popup's static members are set before Application.Run, which blocks until the form
        // closes.
        InformationPopup.mainform = form;
        InformationPopup.infoFormStatic = new InformationPopup();
        Application.Run(form);
    }
}
