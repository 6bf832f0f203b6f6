using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cydaria.Tests
{
    /// <summary>
    /// Drives the programs' forms as their users do: through the handlers and the private
    /// members that they call, answering each dialog that the code opens.
    /// </summary>
    internal static class Ui
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static T Get<T>(object target, string name)
        {
            FieldInfo field = target.GetType().GetField(name, Members);
            return (T)(field != null ? field.GetValue(target) : target.GetType().GetProperty(name, Members).GetValue(target));
        }

        public static void Set(object target, string name, object value)
        {
            target.GetType().GetProperty(name, Members).SetValue(target, value);
        }

        /// <summary>
        /// Calls a method by name; a ref argument's new value is left in args.
        /// </summary>
        public static object Call(object target, string name, params object[] args)
        {
            MethodInfo method = target.GetType().GetMethods(Members).Single(m => m.Name == name && m.GetParameters().Length == args.Length
                && m.GetParameters().Select((p, i) => args[i] == null || (p.ParameterType.IsByRef ? p.ParameterType.GetElementType() : p.ParameterType).IsInstanceOfType(args[i])).All(ok => ok));
            try
            {
                return method.Invoke(method.IsStatic ? null : target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>
        /// Runs a menu item's or a button's click handler.
        /// </summary>
        public static void Click(object form, string handler)
        {
            Call(form, handler, form, EventArgs.Empty);
        }

        /// <summary>
        /// Runs the action and gives each dialog it opens the next answer; a dialog beyond the
        /// answers is closed with OK. Returns each dialog's text: the message of a message box,
        /// else its caption.
        /// </summary>
        public static List<string> Answering(Action action, params Action<Form>[] answers)
        {
            List<string> texts = new List<string>();
            Queue<Action<Form>> queue = new Queue<Action<Form>>(answers);
            HashSet<Form> answered = new HashSet<Form>();
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible && !answered.Contains(f));
                if (dialog != null)
                {
                    answered.Add(dialog);
                    FieldInfo message = dialog.GetType().GetField("msgbox_text", Members);
                    texts.Add(message != null ? (string)message.GetValue(dialog) : dialog.Text);
                    // The answer runs after this tick, so that a dialog it opens in turn is answered too.
                    dialog.BeginInvoke(queue.Count > 0 ? queue.Dequeue() : Ok, dialog);
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }

            Assert.Empty(queue);
            return texts;
        }

        public static void Ok(Form dialog)
        {
            dialog.DialogResult = DialogResult.OK;
        }

        public static void Cancel(Form dialog)
        {
            dialog.DialogResult = DialogResult.Cancel;
        }

        public static Action<Form> Answer(DialogResult result)
        {
            return dialog => dialog.DialogResult = result;
        }

        /// <summary>
        /// Types a path into a file dialog and opens or saves it.
        /// </summary>
        public static Action<Form> ChooseFile(string path)
        {
            return dialog =>
            {
                All<ComboBox>(dialog).First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                All<Button>(dialog).First(b => b.Text.Replace("&", "") == "Open" || b.Text.Replace("&", "") == "Save").PerformClick();
            };
        }

        /// <summary>
        /// A node of one of the form's trees: the root, then the child at each index in turn.
        /// </summary>
        public static TreeNode Node(Form form, string tree, params int[] path)
        {
            TreeNode node = Get<TreeView>(form, tree).Nodes[0];
            foreach (int i in path) node = node.Nodes[i];
            return node;
        }

        public static string[] Texts(TreeNode node)
        {
            return node.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
        }

        public static IEnumerable<T> All<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T) yield return (T)child;
                foreach (T grandChild in All<T>(child)) yield return grandChild;
            }
        }

        /// <summary>
        /// Lets the form handle what is queued, such as its Shown event.
        /// </summary>
        public static void Pump()
        {
            for (int i = 0; i < 5; i++) Application.DoEvents();
        }
    }
}
