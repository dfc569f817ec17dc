/*
 * Exercises the form through reflection on its internal properties and private members. Pump runs
 * Application.DoEvents until a condition holds or a time limit passes, and Running reports whether
 * a process id is still alive. The tests cover default settings, starting and stopping the timer,
 * gotoPing output, a timer tick over several address lines, key filtering with default fallback,
 * the streamed cmd ping, and hiding to and restoring from the tray.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using WindowsApplication2;
using Xunit;

namespace Tests
{
  public class 网络检测Tests
  {
    private const BindingFlags Members = BindingFlags.Instance | BindingFlags.NonPublic;

    /// <summary>
    /// Reads an internal control property by name; a wrong name makes GetProperty return null, and
    /// the call then throws.
    /// </summary>
    private static T Get<T>(网络检测 form, string name)
    {
      return (T) typeof (网络检测).GetProperty(name, Members).GetValue(form);
    }

    private static object Call(网络检测 form, string name, params object[] args)
    {
      return typeof (网络检测).GetMethod(name, Members).Invoke(form, args);
    }

    /// <summary>
    /// GetProcessById throws ArgumentException once the id no longer exists, and that case counts
    /// as not running.
    /// </summary>
    private static bool Running(int id)
    {
      try
      {
        using (Process process = Process.GetProcessById(id))
          return !process.HasExited;
      }
      catch (ArgumentException)
      {
        return false;
      }
    }

    /// <summary>
    /// Polls every 20 ms while pumping messages, so asynchronous output and Invoke calls get
    /// processed. On timeout it returns without error and leaves any failure to the following
    /// assert.
    /// </summary>
    private static void Pump(Func<bool> done, int milliseconds)
    {
      Stopwatch watch = Stopwatch.StartNew();
      while (!done() && watch.ElapsedMilliseconds < milliseconds)
      {
        Application.DoEvents();
        Thread.Sleep(20);
      }
    }

    [Fact]
    public void StartLoadsDefaultListIconsAndSettings()
    {
      using (网络检测 form = new 网络检测())
      {
        Assert.Equal("127.0.0.1", Get<TextBox>(form, "txtAddress").Text);
        Assert.NotNull(Get<NotifyIcon>(form, "NotifyIcon1").Icon);
        using (Form plain = new Form())
          Assert.NotSame(plain.Icon, form.Icon);
        // These are the defaults for packet count, delay limit and minutes.
        Assert.Equal("4 5 1", Get<TextBox>(form, "TextBox1").Text + " " + Get<TextBox>(form, "TextBox2").Text + " " + Get<TextBox>(form, "TextBox3").Text);
      }
    }

    [Fact]
    public void CheckStartsTimerAndStopEndsIt()
    {
      using (网络检测 form = new 网络检测())
      {
        form.Show();
        System.Windows.Forms.Timer timer = Get<System.Windows.Forms.Timer>(form, "Timer1");
        Get<TextBox>(form, "TextBox3").Text = "2";
        Get<Button>(form, "Button1").PerformClick();
        // The expected interval is 2 minutes × 60000 ms.
        Assert.Equal(120000, timer.Interval);
        Assert.True(timer.Enabled);
        Assert.False(Get<Button>(form, "Button1").Enabled);
        Get<Button>(form, "Button4").PerformClick();
        Assert.False(timer.Enabled);
        Assert.True(Get<Button>(form, "Button1").Enabled);
      }
    }

    [Fact]
    public void PingWritesRepliesAverageAndErrors()
    {
      using (网络检测 form = new 网络检测())
      {
        TextBox info = Get<TextBox>(form, "txtInfo");
        Get<TextBox>(form, "TextBox1").Text = "2";
        // A 1000 ms limit keeps loopback replies under the threshold.
        Get<TextBox>(form, "TextBox2").Text = "1000";
        Assert.True((bool) Call(form, "gotoPing", "127.0.0.1"));
        Assert.Equal(2, Regex.Matches(info.Text, "127\\.0\\.0\\.1 - \\d+ms\r\n").Count);
        Assert.Matches("平均：[0-9.]+毫秒\r\n错误：0\r\n", info.Text);
        info.Text = "";
        // x.invalid cannot be resolved, so each of the two sends throws and is counted as an
        // error.
        Assert.False((bool) Call(form, "gotoPing", "x.invalid"));
        Assert.Equal(2, Regex.Matches(info.Text, "地址：x\\.invalid\r\nPing发生错误：").Count);
        Assert.Contains("错误：2\r\n", info.Text);
      }
    }

    [Fact]
    public void TickChecksEachTypedAddressWithoutWarning()
    {
      using (网络检测 form = new 网络检测())
      using (System.Windows.Forms.Timer guard = new System.Windows.Forms.Timer())
      {
        form.Show();
        bool warned = false;
        guard.Interval = 500;
        // A message box shows up as a second open form; the guard closes it and records the
        // warning, so the test cannot hang on it.
        guard.Tick += (sender, e) =>
        {
          foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
          {
            if (open != form)
            {
              warned = true;
              open.Close();
            }
          }
        };
        guard.Start();
        Get<TextBox>(form, "TextBox1").Text = "2";
        Get<TextBox>(form, "TextBox2").Text = "1000";
        Get<TextBox>(form, "txtAddress").Text = "127.0.0.1\n\nlocalhost\n";
        Call(form, "Timer1_Tick", null, EventArgs.Empty);
        Assert.False(warned);
        Assert.Equal(2, Regex.Matches(Get<TextBox>(form, "txtInfo").Text, "平均：[0-9.]+毫秒\r\n错误：0\r\n").Count);
      }
    }

    [Fact]
    public void SettingsTakeDigitsOnlyAndFallBackToDefaults()
    {
      using (网络检测 form = new 网络检测())
      {
        // Calling OnKeyPress raises the KeyPress event and so runs the form's handler.
        MethodInfo keyPress = typeof (Control).GetMethod("OnKeyPress", Members);
        string[] names = new string[] { "TextBox1", "TextBox2", "TextBox3" };
        string[] defaults = new string[] { "4", "5", "1" };
        for (int index = 0; index < 3; ++index)
        {
          TextBox box = Get<TextBox>(form, names[index]);
          foreach (char key in "a7\b")
          {
            KeyPressEventArgs e = new KeyPressEventArgs(key);
            keyPress.Invoke(box, new object[] { e });
            Assert.Equal(key == 'a', e.Handled);
          }
          box.Text = "";
          Assert.Equal(defaults[index], box.Text);
          box.Text = "0";
          Assert.Equal(defaults[index], box.Text);
        }
      }
    }

    [Fact]
    public void PingStreamsRepliesUntilStop()
    {
      using (网络检测 form = new 网络检测())
      {
        form.Show();
        TextBox info = Get<TextBox>(form, "txtInfo");
        FieldInfo process = typeof (网络检测).GetField("_process", Members);
        // The host check rejects the space, so no process starts.
        Get<TextBox>(form, "iptext").Text = "a b";
        Get<Button>(form, "Button2").PerformClick();
        Assert.Null(process.GetValue(form));
        Get<TextBox>(form, "iptext").Text = "127.0.0.1";
        Get<Button>(form, "Button2").PerformClick();
        int first = ((Process) process.GetValue(form)).Id;
        // A second click stops the first process before starting another one.
        Get<Button>(form, "Button2").PerformClick();
        int id = ((Process) process.GetValue(form)).Id;
        try
        {
          Pump(() => !Running(first), 1000);
          Assert.False(Running(first));
          // Counts reply lines as they appear in the platform ping's output.
          Func<int> replies = () => Regex.Matches(info.Text, "bytes from 127\\.0\\.0\\.1").Count;
          Pump(() => replies() >= 2, 5000);
          Assert.True(replies() >= 2);
          Get<Button>(form, "Button3").PerformClick();
          Pump(() => !Running(id), 300);
          Assert.False(Running(id));
          string stopped = info.Text;
          // Waits to confirm that no further lines arrive after the stop.
          Pump(() => false, 2500);
          Assert.Equal(stopped, info.Text);
        }
        finally
        {
          // Kills any leftover processes and ignores ids that have already exited.
          foreach (int started in new int[] { first, id })
          {
            try
            {
              Process.GetProcessById(started).Kill();
            }
            catch (Exception)
            {
            }
          }
        }
      }
    }

    [Fact]
    public void MinimizeHidesAndTrayDoubleClickRestores()
    {
      // A window manager with a tray: under bare Xvfb a minimize never takes.
      Process manager = Process.Start(new ProcessStartInfo("icewm") { UseShellExecute = false });
      try
      {
        using (网络检测 form = new 网络检测())
        {
          // Gives the window manager time to start before the form is shown.
          Thread.Sleep(1500);
          form.Show();
          Pump(() => false, 500);
          form.WindowState = FormWindowState.Minimized;
          Pump(() => !form.Visible, 3000);
          Assert.False(form.Visible);
          // Docked in a tray, Mono's NotifyIcon is undocked again by its finalizer at exit, which then throws.
          Get<NotifyIcon>(form, "NotifyIcon1").Visible = false;
        }
        using (网络检测 form = new 网络检测())
        {
          // This form was never shown, so the handler alone must make it visible.
          Call(form, "NotifyIcon1_DoubleClick", null, EventArgs.Empty);
          Pump(() => false, 500);
          Assert.True(form.Visible);
          Assert.Equal(FormWindowState.Normal, form.WindowState);
          Get<NotifyIcon>(form, "NotifyIcon1").Visible = false;
        }
      }
      finally
      {
        manager.Kill();
        manager.WaitForExit();
      }
    }
  }
}
