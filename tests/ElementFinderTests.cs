/*
 * Drives the WinForms ElementFinderInterface inside the test process. Each test runs in a fresh
 * temporary directory that is also the current directory, with test.scd written from Scd and
 * settings.dat written by WriteSettings before the form opens; Dispose restores the old directory
 * and deletes the folder. Message boxes and file dialogs would block the test thread, so Answering
 * runs each action under a timer that reads and closes them through private fields. Get, Find and
 * LastResult reach controls by name. Parallel runs are disabled because the tests change the
 * process-wide current directory and the clipboard.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CnCStructElementFinder;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class ElementFinderTests : IDisposable
    {
        // PLAYER links VEC once, as an array of two, and holds a 2D array; fields need not be sorted.
        internal const string Scd =
            "STRUCT,VEC,3\r\n" +
            "  FIELD,FLOAT,x,0\r\n" +
            "  FIELD,FLOAT,y,1\r\n" +
            "  FIELD,FLOAT,z,2\r\n" +
            "STRUCT,PLAYER,22\r\n" +
            "  FIELD,[3][2]INT,grid,10\r\n" +
            "  FIELD,INT,id,0\r\n" +
            "  FIELD,STRUCT VEC,vPos,1\r\n" +
            "  FIELD,[2]STRUCT VEC,vPath,4\r\n" +
            "  FIELD,[1]INT,single,16\r\n" +
            "  FIELD,STRUCT NOWHERE,lost,17\r\n" +
            "ENDSCRIPT\r\n";

        /// <summary>
        /// The private instance fields of the WinForms dialog classes are read with these flags.
        /// </summary>
        private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        private readonly string dir;
        private readonly string oldDir;
        private readonly string scd;

        public ElementFinderTests()
        {
            oldDir = Directory.GetCurrentDirectory();
            // The "N" format gives 32 hex digits without dashes, so each test instance gets its
            // own folder name.
            dir = Path.Combine(Path.GetTempPath(), "finder-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // settings.dat is written and read by its relative name, so the current directory
            // decides which settings file the form sees.
            Directory.SetCurrentDirectory(dir);
            scd = Path.Combine(dir, "test.scd");
            File.WriteAllText(scd, Scd);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(oldDir);
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// The format is an Int32 count followed by each path as a length-prefixed BinaryWriter
        /// string. With no arguments, only a count of 0 is written.
        /// </summary>
        private static void WriteSettings(params string[] paths)
        {
            using (BinaryWriter bw = new BinaryWriter(File.Create("settings.dat")))
            {
                bw.Write(paths.Length);
                foreach (string p in paths) bw.Write(p);
            }
        }

        // Runs act while a timer answers the modal dialogs it opens: each message box is read and
        // closed, and an open-file dialog is given openPath and confirmed.
        private static List<string> Answering(Action act, OpenFileDialog dialog = null, string openPath = null)
        {
            List<string> said = new List<string>();
            int ticks = 0;
            // A Forms timer ticks from the UI message loop, and a modal dialog keeps that loop
            // running, so ticks still arrive while act is blocked inside the dialog.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                ++ticks;
                // The forms are copied to a list first because closing a form removes it from
                // OpenForms during the loop.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    // These type and field names belong to the WinForms implementation the tests
                    // run on, and they are matched by string.
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        said.Add((string)f.GetType().GetField("msgbox_text", Hidden).GetValue(f));
                        f.Close();
                    }
                    else if (f.GetType().Name == "DialogForm" && f.Visible && dialog != null)
                    {
                        Type fd = typeof(FileDialog);
                        ((ComboBox)fd.GetField("fileNameComboBox", Hidden).GetValue(dialog)).Text = openPath;
                        // Clicked from the dialog's own loop, so a message box it opens is answered too.
                        f.BeginInvoke(new Action(((Button)fd.GetField("openSaveButton", Hidden).GetValue(dialog)).PerformClick));
                        // Clearing dialog means the path is entered only once. If the dialog stays
                        // open, later ticks fall through to the timeout branch.
                        dialog = null;
                    }
                    else if (f.GetType().Name == "DialogForm" && f.Visible && ticks > 100)
                    {
                        f.Close(); // not accepted in 5 s: fail the test rather than hang
                    }
                }
            };
            timer.Start();
            try { act(); }
            finally { timer.Dispose(); }
            return said;
        }

        private static ElementFinderInterface Open(out List<string> said)
        {
            ElementFinderInterface form = null;
            // Both construction and Show run inside Answering because opening the form can raise a
            // message box, such as the settings warning.
            said = Answering(() => { form = new ElementFinderInterface(); form.Show(); });
            return form;
        }

        // Starts with the test file saved and chosen, so its structs fill the Struct list.
        private ElementFinderInterface OpenParsed()
        {
            WriteSettings(scd);
            List<string> said;
            ElementFinderInterface form = Open(out said);
            // Choosing the first saved path is what parses test.scd into the Struct list. Messages
            // from opening the form are not checked here.
            Get<ComboBox>(form, "filetargets").SelectedIndex = 0;
            return form;
        }

        private static T Get<T>(Form form, string name) where T : Control
        {
            // Controls[name] searches only direct children, so a control nested in a container, or
            // a missing name, gives null.
            return (T)form.Controls[name];
        }

        private static string[] Names(ComboBox box)
        {
            return box.Items.Cast<object>().Select(o => o.ToString()).ToArray();
        }

        private static string Find(Form form, string structName, string index)
        {
            ComboBox structs = Get<ComboBox>(form, "structselect");
            // First throws when no struct with that name is in the list, for example when the
            // filter has hidden it.
            structs.SelectedItem = structs.Items.Cast<object>().First(o => o.ToString() == structName);
            Get<TextBox>(form, "setindex").Text = index;
            Get<Button>(form, "dofind").PerformClick();
            return LastResult(form);
        }

        private static string LastResult(Form form)
        {
            ListBox results = Get<ListBox>(form, "results");
            // This throws when the results list is empty.
            return results.Items[results.Items.Count - 1].ToString();
        }

        [Fact]
        public void StartWithoutSettingsSaysSoAndOpens()
        {
            List<string> said;
            using (ElementFinderInterface form = Open(out said))
            {
                // Without settings.dat, the form reports the failure once, still shows, and lists
                // no paths.
                Assert.Equal(new[] { "Settings load failed, please select an scd file." }, said);
                Assert.True(form.Visible);
                Assert.Empty(Get<ComboBox>(form, "filetargets").Items);
            }
        }

        [Fact]
        public void AddPathSavesTheListAndParsesTheFile()
        {
            WriteSettings();
            List<string> said;
            using (ElementFinderInterface form = Open(out said))
            {
                OpenFileDialog dialog = (OpenFileDialog)typeof(ElementFinderInterface).GetField("openFileDLG", Hidden).GetValue(form);
                // Mono's dialog would otherwise open in the last folder it saw, which may be gone.
                dialog.InitialDirectory = dir;
                // The Open button is clicked inside Answering, which types the test.scd path into
                // the dialog and confirms it.
                said = Answering(() => Get<Button>(form, "setpathtoscd").PerformClick(), dialog, scd);

                Assert.Empty(said);
                Assert.Equal(new[] { scd }, Names(Get<ComboBox>(form, "filetargets")));
                // Struct names come out in file order: VEC, then PLAYER.
                Assert.Equal(new[] { "VEC", "PLAYER" }, Names(Get<ComboBox>(form, "structselect")));
                using (BinaryReader br = new BinaryReader(File.OpenRead("settings.dat")))
                {
                    // The settings file is rewritten so it holds just the added path.
                    Assert.Equal(1, br.ReadInt32());
                    Assert.Equal(scd, br.ReadString());
                }
            }
        }

        [Fact]
        public void SavedPathsReturnAndAreParsedWhenChosen()
        {
            // gone.scd is never created, and bad.scd has the non-numeric offset "x".
            string gone = Path.Combine(dir, "gone.scd");
            string bad = Path.Combine(dir, "bad.scd");
            File.WriteAllText(bad, "STRUCT,A,1\r\n  FIELD,INT,a,x\r\n");
            WriteSettings(scd, gone, bad);
            List<string> said;
            using (ElementFinderInterface form = Open(out said))
            {
                // Loading saved paths does not open the files, so the missing and malformed ones
                // raise no message until they are chosen.
                Assert.Empty(said);
                ComboBox paths = Get<ComboBox>(form, "filetargets");
                Assert.Equal(new[] { scd, gone, bad }, Names(paths));

                said = Answering(() => paths.SelectedIndex = 0);
                Assert.Empty(said);
                Assert.Equal(new[] { "VEC", "PLAYER" }, Names(Get<ComboBox>(form, "structselect")));

                foreach (int failing in new[] { 1, 2 })
                {
                    // A missing file and a malformed file produce the same message, and both empty
                    // the Struct list.
                    said = Answering(() => paths.SelectedIndex = failing);
                    Assert.Equal(new[] { "Reading failed" }, said);
                    Assert.Empty(Get<ComboBox>(form, "structselect").Items);
                }
            }
        }

        [Fact]
        public void FilterNarrowsTheStructList()
        {
            using (ElementFinderInterface form = OpenParsed())
            {
                // The filter matches a substring: "LAY" keeps PLAYER and drops VEC.
                Get<TextBox>(form, "filter").Text = "LAY";
                Assert.Equal(new[] { "PLAYER" }, Names(Get<ComboBox>(form, "structselect")));
            }
        }

        [Fact]
        public void IndexTakesNumbersAndRejectsTextAndNegatives()
        {
            using (ElementFinderInterface form = OpenParsed())
            {
                TextBox index = Get<TextBox>(form, "setindex");
                // Offset 12 falls inside grid, which starts at 10 and covers the six INTs up to
                // 15; single begins at 16.
                Assert.Equal("PLAYER->grid[3][2]", Find(form, "PLAYER", "12"));

                foreach (string bad in new[] { "abc", "-3" })
                {
                    index.Text = bad;
                    // Text that is not a number, or is negative, turns the box red. Pressing Find
                    // then appends nothing, so the last result is still the grid one.
                    Assert.Equal(System.Drawing.Color.Red, index.BackColor);
                    Get<Button>(form, "dofind").PerformClick();
                    Assert.Equal("PLAYER->grid[3][2]", LastResult(form));
                }
                index.Text = "0";
                // A valid number turns the box white again.
                Assert.Equal(System.Drawing.Color.White, index.BackColor);
            }
        }

        [Fact]
        public void FindAppendsTheElementOrAsksForAStruct()
        {
            using (ElementFinderInterface form = OpenParsed())
            {
                List<string> said = Answering(() => Get<Button>(form, "dofind").PerformClick());
                // Without a chosen struct, Find shows a message instead of adding a result.
                Assert.Equal(new[] { "Please select a struct from the dropdown list before searching." }, said);

                // vPos is a VEC at offset 1 spanning 1 to 3, so offset 2 is 1 into VEC, which is
                // y.
                Assert.Equal("PLAYER->vPos >>>> VEC->y", Find(form, "PLAYER", "2"));
                ListBox results = Get<ListBox>(form, "results");
                Assert.Single(results.Items);
                // The new result is both appended and selected.
                Assert.Equal(0, results.SelectedIndex);
            }
        }

        [Fact]
        public void DumpCopiesTheSelectedResultsWithCrLf()
        {
            using (ElementFinderInterface form = OpenParsed())
            {
                // Offset 0 is id. Offset 8 is 4 into vPath, which starts at 4; with VEC spanning
                // 3, that is element 1 at inner offset 1, which is y. VEC offset 2 is z and is
                // left unselected.
                Find(form, "PLAYER", "0");
                Find(form, "PLAYER", "8");
                Find(form, "VEC", "2");
                ListBox results = Get<ListBox>(form, "results");
                results.ClearSelected();
                results.SetSelected(0, true);
                results.SetSelected(1, true);

                Get<Button>(form, "clipdump").PerformClick();
                // Each selected result is copied in list order, and every line ends with CRLF,
                // including the last.
                Assert.Equal("PLAYER->id\r\nPLAYER->vPath[2] at [1] >>>> VEC->y\r\n", Clipboard.GetText());
            }
        }
    }
}
