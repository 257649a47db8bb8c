/*
 * Lets tests run the simulator's main window in the test process and reach its private members.
 * Start resets static engine state with Fresh and queues an answer for the platform dialog. It
 * then creates the window with the key and shows it. Modal dialogs are answered by a WinForms
 * timer that polls open forms every 30 ms, so each answer must be queued before the call that
 * opens its dialog. Get, Set and Call work by reflection along the base types, and take a Type to
 * reach static members. Test parallelization is turned off for the assembly, because these helpers
 * share static game state and the UI thread.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CS.Base.Doc;
using Xunit;
using ZALVETIA.Rescue;
using ZALVETIA.Rescue.Lib;
using FieldInfo = System.Reflection.FieldInfo;
using System.Collections.Generic;
using xna = Microsoft.Xna.Framework;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CS.Rescue.Tests
{
    /// <summary>Starts the simulator's window as the program does, and reaches its inner parts.</summary>
    static class Sim
    {
        /// <summary>
        /// Used by AppType to find game types that the tests do not name directly, such as
        /// GameWorld and GameInfo.
        /// </summary>
        public static readonly Assembly App = typeof(ControlForm).Assembly;

        /// <summary>The key the window holds: tests begin behind the licence check.</summary>
        public static string Key => (string)typeof(ControlForm).GetField("MyKey", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        /// <summary>A window made with the key, the platform chosen in its dialog, and loaded.</summary>
        public static ControlForm Start(RscSYS.RSCAppID platform, bool icool = false, Func<OmMyShutDown, bool> shutDown = null)
        {
            // Static engine and gem lists would otherwise keep the objects of an earlier test's
            // window.
            Fresh();
            // Queued before the window is made, since the platform dialog is modal and the test
            // cannot act until it closes.
            Answer<PlatformSlectionForm>(f =>
            {
                ListBox list = Find<ListBox>(f, "list_Platforms");
                // First throws if the platform is not in the list.
                list.SelectedItem = list.Items.Cast<RscPlatform>().First(p => p.AppID == platform);
                Find<CheckBox>(f, "cb_ICOOL").Checked = icool;
                Find<Button>(f, "bt_OK").PerformClick();
            });
            var form = new ControlForm(Key);
            // Shutdown messages go to the optional callback; without one they are dropped.
            form.eventsPort = new DriveControlEvents(m => shutDown?.Invoke(m));
            form.Show();
            return form;
        }

        /// <summary>What a new process starts with: an empty engine, no objects or fields, the game in World 1.</summary>
        public static void Fresh()
        {
            // The engine's entity list is static and private. It is locked while cleared, because
            // the frame thread moves entities.
            var entities = (System.Collections.IList)Get(typeof(Microsoft.Robotics.Simulation.Engine.SimulationEngine), "entities");
            lock (entities) entities.Clear();
            lock (RE_GEM.All) RE_GEM.All.Clear();
            Array.Clear(FieldDesigner.Loaded, 0, FieldDesigner.Loaded.Length);
            // The enum's zero value, World 1 in the summary.
            SetGame("World", Enum.ToObject(AppType("ZALVETIA.Rescue.GameWorld"), 0));
            SetGame("bCoSpaceGame", false);
        }

        /// <summary>Answers the next dialog of type T (shown modally) with the action.</summary>
        public static void Answer<T>(Action<T> action) where T : Form
        {
            Answer(f => f is T, f => action((T)f));
        }

        /// <summary>What the message box that the action shows says; its button is clicked.</summary>
        public static string Said(Action act, string button = "OK")
        {
            // The message box is answered from the timer inside act's modal loop. said therefore
            // stays null if no box appeared.
            string said = null;
            AnswerMessage(button, m => said = m);
            act();
            return said;
        }

        /// <summary>Answers the next file dialog with a file name.</summary>
        public static void AnswerFile(string title, string file)
        {
            // The dialog is matched by title. The file name goes into the first visible editable
            // combo box, and the Save or Open button is clicked with its ampersand stripped.
            Answer(f => f.Text == title, f =>
            {
                FindAll<ComboBox>(f).First(c => c.Visible && c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                FindAll<Button>(f).First(b => b.Text.Replace("&", "") == "Save" || b.Text.Replace("&", "") == "Open").PerformClick();
            });
        }

        /// <summary>Clicks a button of the next message box.</summary>
        public static void AnswerMessage(string button, Action<string> seen = null)
        {
            // Message boxes are found by the class name MessageBoxForm rather than by type.
            Answer(f => f.GetType().Name == "MessageBoxForm", f =>
            {
                seen?.Invoke(MessageText(f));
                FindAll<Button>(f).First(b => b.Text.Replace("&", "") == button).PerformClick();
            });
        }

        static string MessageText(Form f)
        {
            // Uses the private msgbox_text field when the form has one, else the form's title.
            FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return text == null ? f.Text : (string)text.GetValue(f);
        }

        /// <summary>
        /// Tick events also fire inside nested modal loops, which lets one test step answer a
        /// dialog that another step opened. The timer is stopped and disposed before the action
        /// runs, so a click that opens a further modal loop cannot answer again with the same
        /// timer.
        /// </summary>
        public static void Answer(Func<Form, bool> match, Action<Form> action)
        {
            var timer = new Timer { Interval = 30 };
            timer.Tick += (s, e) =>
            {
                // Only visible forms match, so a form that is created but not yet shown is left
                // alone.
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => match(x) && x.Visible);
                if (f == null) return;
                timer.Stop();
                timer.Dispose();
                action(f);
            };
            timer.Start();
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants. It throws when no control has the name or the control is
            // of another type.
            return (T)parent.Controls.Find(name, true).First();
        }

        public static System.Collections.Generic.IEnumerable<T> FindAll<T>(Control parent) where T : Control
        {
            // Depth first: each control is yielded before its own children.
            foreach (Control c in parent.Controls)
            {
                if (c is T t) yield return t;
                foreach (T d in FindAll<T>(c)) yield return d;
            }
        }

        public static object Get(object o, string name)
        {
            // A Type argument means static lookup with a null target. The loop walks base types
            // because GetField does not return private members declared in a base class. At each
            // level a field wins over a property of the same name.
            Type t = o as Type ?? o.GetType();
            object target = o is Type ? null : o;
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            for (; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, all);
                if (f != null) return f.GetValue(target);
                PropertyInfo p = t.GetProperty(name, all);
                if (p != null) return p.GetValue(target);
            }
            throw new MissingMemberException(name);
        }

        public static void Set(object o, string name, object value)
        {
            // Same lookup as Get, writing instead of reading.
            Type t = o as Type ?? o.GetType();
            object target = o is Type ? null : o;
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            for (; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, all);
                if (f != null) { f.SetValue(target, value); return; }
                PropertyInfo p = t.GetProperty(name, all);
                if (p != null) { p.SetValue(target, value); return; }
            }
            throw new MissingMemberException(name);
        }

        public static object Call(object o, string method, params object[] args)
        {
            // Matches by name and argument count only, so among overloads with the same count the
            // first one that reflection returns is invoked.
            Type t = o as Type ?? o.GetType();
            object target = o is Type ? null : o;
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            for (; t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(all))
                    if (m.Name == method && m.GetParameters().Length == args.Length)
                        return m.Invoke(target, args);
            throw new MissingMethodException(method);
        }

        public static Type AppType(string name) => App.GetType(name, true);

        /// <summary>A member of the game's state (GameInfo).</summary>
        public static object Game(string member) => Get(AppType("ZALVETIA.Rescue.Lib.GameInfo"), member);
        public static void SetGame(string member, object value) => Set(AppType("ZALVETIA.Rescue.Lib.GameInfo"), member, value);
        /// <summary>
        /// Any id other than Blue1 is taken as the red team.
        /// </summary>
        public static GameTeam Team(RobotID id) => (GameTeam)Game(id == RobotID.Blue1 ? "BlueTeam" : "RedTeam");

        public static object Entities(ControlForm form, string member) => Get(Get(form, "allEntities"), member);
        public static DIY_WheelWithArm_RobotEntity Robot(ControlForm form, RobotID id) =>
            (DIY_WheelWithArm_RobotEntity)Entities(form, id == RobotID.Blue1 ? "Virtual_Blue" : "Virtual_Red");

        /// <summary>
        /// AI libraries are expected in an ai folder beside the test binaries.
        /// </summary>
        public static string AI(string name) => System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ai", name);

        /// <summary>Loads an AI library into a team's robot the way the Load label does.</summary>
        public static void LoadAI(ControlForm form, RobotID id, string file)
        {
            Answer<LoadAIForm>(f =>
            {
                Find<TextBox>(f, "tb_File").Text = file;
                Find<Button>(f, "bt_OK").PerformClick();
            });
            // Invokes the window's private handler, which opens the LoadAIForm answered above.
            Call(form, id == RobotID.Blue1 ? "LoadAI_BLueA" : "LoadAI_RedA");
        }

        /// <summary>Sends a key to the window's KeyDown handler while Mono's keyboard state holds Control down.</summary>
        public static void PressWithControl(ControlForm form, Keys key)
        {
            // Mono's XplatUI keyboard driver keeps a key state table. 0x80 marks Control as down,
            // and finally clears it even if the handler throws, so later tests do not see it held.
            Type xplat = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUI");
            object driver = Get(xplat, "driver");
            var state = (byte[])Get(Get(driver, "Keyboard"), "key_state_table");
            state[(int)Keys.ControlKey] = 0x80;
            try
            {
                Call(form, "ControlForm_KeyDown", form, new KeyEventArgs(Keys.Control | key));
            }
            finally
            {
                state[(int)Keys.ControlKey] = 0;
            }
        }

        /// <summary>
        /// Runs one game update, with a null sender, the way the stopped MyUpdate timer would.
        /// </summary>
        public static void Tick(ControlForm form) => Call(form, "MyUpdate_Tick", null, EventArgs.Empty);
        public static void Click(ControlForm form, string handler) => Call(form, handler, null, EventArgs.Empty);
        /// <summary>
        /// The game_state enum as text, such as "World2", "Pause" or "GameEnd".
        /// </summary>
        public static string State => Game("game_state").ToString();
        /// <summary>
        /// The id is appended to "Field", e.g. 2 gives Field2.
        /// </summary>
        public static FieldDesigner Field(ControlForm form, int id) => (FieldDesigner)Entities(form, "Field" + id);
        /// <summary>
        /// The live list of scoreboard entries, which Said in the rule tests searches.
        /// </summary>
        public static List<ControlForm.SBInfoItem> Board(ControlForm form) => (List<ControlForm.SBInfoItem>)Get(form, "SBInfoRec");

        /// <summary>Stands a robot still, heading 0, with its colour sensors either side of a field-local point.</summary>
        public static void Place(DIY_WheelWithArm_RobotEntity robot, FieldDesigner field, float x, float z)
        {
            robot.SetSpeed(0, 0);
            // Set 0.022 up and 0.08 back along Z from the point, with a zero heading. The 80 ms
            // wait gives the frame thread time to apply the pose.
            robot.SetPose(new xna.Vector3(field.Position.X + x, 0.022f, field.Position.Z + z - 0.08f), new xna.Vector3());
            Frames(80);
        }

        /// <summary>Waits for the frame thread to move the entities on.</summary>
        public static void Frames(int ms) => System.Threading.Thread.Sleep(ms);
    }
}
