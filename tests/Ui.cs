using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Answers the boxes that the code under test opens: while it lives, each modal box opened after
/// it was made is recorded (a message box by its message) and handed to the answer, which closes it.
/// </summary>
public sealed class Ui : IDisposable
{
    readonly Timer timer = new Timer { Interval = 50 };
    readonly HashSet<Form> seen = new HashSet<Form>(Application.OpenForms.Cast<Form>());
    public readonly List<string> Shown = new List<string>();

    /// <summary>Each answer closes one box, in order; "OK", "Yes", "No", "Cancel" click that button.</summary>
    public Ui(params object[] answers)
    {
        var queue = new Queue<object>(answers);
        timer.Tick += (s, e) =>
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (seen.Contains(form) || !form.Visible || !form.Modal) continue;
                seen.Add(form);
                Shown.Add(Message(form));
                object answer = queue.Count > 0 ? queue.Dequeue() : "OK";
                if (answer is Action<Form> act) act(form); else Click(form, (string)answer);
            }
        };
        timer.Start();
    }

    public void Dispose() => timer.Dispose();

    /// <summary>A message box's message, else the form's title.</summary>
    public static string Message(Form form) =>
        form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form) as string ?? form.Text;

    public static void Click(Control form, string text) =>
        All<Button>(form).First(b => b.Text.Replace("&", "") == text).PerformClick();

    public static IEnumerable<T> All<T>(Control parent) where T : Control =>
        parent.Controls.Cast<Control>().SelectMany(c => (c is T t ? new[] { t } : new T[0]).Concat(All<T>(c)));

    /// <summary>A private field of the form under test.</summary>
    public static T Field<T>(object owner, string name) =>
        (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);

    /// <summary>Calls a private event handler, as a click would.</summary>
    public static void Call(object owner, string name) =>
        owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, new object[] { owner, EventArgs.Empty });

    /// <summary>Runs the message loop until the condition holds, for at most the given seconds.</summary>
    public static bool WaitFor(Func<bool> condition, int seconds = 10)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!condition() && DateTime.Now < end) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
        return condition();
    }
}
