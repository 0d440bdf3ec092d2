/*
 * Runs every UI test on one background STA thread that works through a static queue of actions, so
 * all windows and their message loops share that thread. Run queues the test body, waits up to 90
 * seconds and rethrows any failure on the caller's thread. Each App writes the given config, shows
 * a WeatherForm and pumps its messages. A 100 ms timer closes open message boxes and keeps their
 * text, and exceptions raised in the message loop are collected and turned into a failure once the
 * body ends. Get and Call reach non-public fields, properties and methods by reflection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using TelsaVo;

namespace Tests.TelsaVo
{
    /// <summary>
    /// The main window of the program on the one UI thread of the tests. Message boxes are closed
    /// by a timer and kept in Messages; exceptions of the message loop are kept in Errors. Members
    /// that the program keeps private or internal are reached by reflection.
    /// </summary>
    sealed class App : IDisposable
    {
        /// <summary>
        /// Tests use this to start with no favourites and with warning notification on.
        /// </summary>
        public const string EmptyConfig = "<system><favorite/><warning><notify>on</notify></warning></system>";

        /// <summary>
        /// Static, so every App and every test feed the single thread started by the static
        /// constructor.
        /// </summary>
        private static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        public readonly WeatherForm Form;
        public readonly List<string> Messages = new List<string>();
        public readonly List<Exception> Errors = new List<Exception>();
        /// <summary>
        /// A Forms timer ticks on the thread whose message loop runs, so CloseMessageBoxes runs on
        /// the UI thread, inside Pump or inside a modal box's own loop.
        /// </summary>
        private readonly System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer();

        static App()
        {
            // Runs queued actions one at a time and blocks while the queue is empty; without
            // CompleteAdding the loop never ends, so the thread lasts as long as the process.
            Thread ui = new Thread(delegate() { foreach (Action action in work.GetConsumingEnumerable()) action(); });
            // A background thread does not keep the test process alive once the tests finish.
            ui.IsBackground = true;
            // Windows Forms needs a single-threaded apartment, and the state must be set before
            // Start.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
        }

        /// <summary>Runs the test body on the UI thread with a window started from config.</summary>
        public static void Run(string config, Action<App> body)
        {
            // Written on the UI thread; it is only read after WaitOne returns, when done.Set has
            // already run.
            Exception error = null;
            ManualResetEvent done = new ManualResetEvent(false);
            work.Add(delegate
            {
                try
                {
                    // The App is created and disposed inside the queued action, so the form is
                    // owned by the UI thread.
                    using (App app = new App(config))
                    {
                        body(app);
                        // Checked after the body, so an error in the message loop fails the test
                        // even when every assert passed; the using block still disposes the App.
                        if (app.Errors.Count > 0)
                            throw new Xunit.Sdk.XunitException("message loop: " + string.Join("; ", app.Errors));
                    }
                }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            });
            // After a timeout the action may still be running and would hold up every test queued
            // behind it.
            if (!done.WaitOne(TimeSpan.FromSeconds(90)))
                throw new TimeoutException("UI test did not finish");
            // Capture and Throw keep the original stack trace, so a failed assert points into the
            // test body.
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        private App(string config)
        {
            // ThreadException is static, so the handler is added before the form exists and
            // removed in Dispose.
            Application.ThreadException += OnError;
            closer.Interval = 100;
            closer.Tick += CloseMessageBoxes;
            closer.Start();
            Form = new WeatherForm(IntPtr.Zero);
            // The path comes from the form, so the file is written after the form is constructed
            // and before it is shown.
            File.WriteAllText(ConfigPath, config);
            Form.Show();
            Pump();
        }

        public string AppPath
        {
            get { return Form.ApplicationPath; }
        }

        public string ConfigPath
        {
            get { return Path.Combine(AppPath, "SystemConfig.xml"); }
        }

        public object Cache
        {
            get { return Get(Form, "WeatherCache"); }
        }

        /// <summary>
        /// Three DoEvents rounds also run messages that were posted while earlier ones were being
        /// handled.
        /// </summary>
        public void Pump()
        {
            for (int i = 0; i < 3; i++)
                Application.DoEvents();
        }

        public void Tab(string button)
        {
            Form.ChangeTabPanel(button);
            Pump();
        }

        public Control Find(string name)
        {
            // Searches all descendants and takes the first match; a missing name throws
            // IndexOutOfRangeException.
            return Form.Controls.Find(name, true)[0];
        }

        public void Click(string name)
        {
            // Calling the protected OnClick raises Click without mouse input and without the
            // control having to be visible.
            Call(Find(name), "OnClick", EventArgs.Empty);
            Pump();
        }

        /// <summary>
        /// DeclaredOnly, together with the walk down the base types, finds private members of base
        /// classes that a lookup on the derived type alone would miss.
        /// </summary>
        private const BindingFlags Declared =
            BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;

        /// <summary>A field or property of any access, looked up along the base types.</summary>
        public static object Get(object target, string name)
        {
            // The object's own type is searched first, and within each type a field is found
            // before a property of the same name.
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, Declared);
                if (field != null)
                    return field.GetValue(target);
                PropertyInfo property = type.GetProperty(name, Declared);
                if (property != null)
                    return property.GetValue(target, null);
            }
            throw new MissingMemberException(target.GetType().Name, name);
        }

        /// <summary>The first method of that name and number of parameters along the base types.</summary>
        public static object Call(object target, string name, params object[] args)
        {
            // Matches on name and parameter count only, so the first overload in GetMethods order
            // wins; exceptions from the method come back wrapped in TargetInvocationException.
            for (Type type = target.GetType(); type != null; type = type.BaseType)
                foreach (MethodInfo method in type.GetMethods(Declared))
                    if (method.Name == name && method.GetParameters().Length == args.Length)
                        return method.Invoke(target, args);
            throw new MissingMethodException(target.GetType().Name, name);
        }

        private void OnError(object sender, ThreadExceptionEventArgs e)
        {
            Errors.Add(e.Exception);
        }

        private void CloseMessageBoxes(object sender, EventArgs e)
        {
            // Copied to a list, because closing a form changes OpenForms during the loop.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                // Matched by type name, since the message box class is not public.
                if (form.GetType().Name != "MessageBoxForm")
                    continue;
                // Mono's message box keeps its text in this field.
                FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                Messages.Add((string)(text != null ? text.GetValue(form) : form.Text));
                form.Close();
            }
        }

        public void Dispose()
        {
            // Stopped first, so no tick runs while the form is being torn down.
            closer.Stop();
            Form.Close();
            Form.Dispose();
            // Lets the close and dispose messages run while OnError is still attached.
            Pump();
            Application.ThreadException -= OnError;
        }
    }
}
