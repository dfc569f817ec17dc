/*
 * Watches a list of hosts with ICMP echo and can also stream a continuous command-line ping into a
 * text box. Button1 starts a WinForms timer. On each tick, every address line goes through
 * gotoPing, and a message box appears when any packet fails or the average round trip exceeds the
 * limit. Button4 stops the timer. Button2 launches a hidden cmd ping whose redirected lines are
 * marshalled back to the UI thread through AddMessage, and Button3 kills that process. The three
 * setting boxes accept only digits and fall back to their defaults when emptied or set to zero.
 * Minimizing hides the form behind a tray icon.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

namespace WindowsApplication2
{
  [DesignerGenerated]
  public class 网络检测 : Form
  {
    /// <summary>
    /// Container that owns the NotifyIcon and Timer1, so disposing the form also disposes both of
    /// them.
    /// </summary>
    private IContainer components;
    [AccessedThroughProperty("Button1")]
    private Button _Button1;
    [AccessedThroughProperty("txtAddress")]
    private TextBox _txtAddress;
    [AccessedThroughProperty("txtInfo")]
    private TextBox _txtInfo;
    [AccessedThroughProperty("NotifyIcon1")]
    private NotifyIcon _NotifyIcon1;
    [AccessedThroughProperty("Label1")]
    private Label _Label1;
    [AccessedThroughProperty("Label2")]
    private Label _Label2;
    [AccessedThroughProperty("iptext")]
    private TextBox _iptext;
    [AccessedThroughProperty("Button2")]
    private Button _Button2;
    [AccessedThroughProperty("Process1")]
    private Process _Process1;
    [AccessedThroughProperty("Button3")]
    private Button _Button3;
    [AccessedThroughProperty("Timer1")]
    private System.Windows.Forms.Timer _Timer1;
    [AccessedThroughProperty("Button4")]
    private Button _Button4;
    [AccessedThroughProperty("GroupBox1")]
    private GroupBox _GroupBox1;
    [AccessedThroughProperty("TextBox2")]
    private TextBox _TextBox2;
    [AccessedThroughProperty("Label4")]
    private Label _Label4;
    [AccessedThroughProperty("TextBox1")]
    private TextBox _TextBox1;
    [AccessedThroughProperty("Label3")]
    private Label _Label3;
    [AccessedThroughProperty("TextBox3")]
    private TextBox _TextBox3;
    [AccessedThroughProperty("Label5")]
    private Label _Label5;
    /// <summary>
    /// The running cmd ping process started by Button2, or null when none is running; Button3_Click
    /// stops it and resets it to null.
    /// </summary>
    private Process _process;
    /// <summary>
    /// Weak references to every constructed form, so tracking them never keeps a form alive.
    /// </summary>
    private static List<WeakReference> __ENCList = new List<WeakReference>();

    /// <summary>
    /// Resize and Load handlers are attached before InitializeComponent runs, so the Resize raised
    /// while it sizes the form already forces the fixed size. Controls are assigned through the
    /// properties below, and their setters are what attach the control event handlers.
    /// </summary>
    public 网络检测()
    {
      this.Resize += new EventHandler(this.Form1_Resize);
      this.Load += new EventHandler(this.Form1_Load);
      网络检测.__ENCAddToList(this);
      this._process = null;
      this.InitializeComponent();
    }

    /// <summary>
    /// Adds a weak reference while holding a lock on the list. When Count has reached Capacity, it
    /// first moves live references to the front in their original order, removes the dead tail and
    /// shrinks Capacity to Count. For example, a full list of capacity 4 with two live entries
    /// becomes a list of two before the new reference is added.
    /// </summary>
    [DebuggerNonUserCode]
    private static void __ENCAddToList(object value)
    {
      List<WeakReference> weakReferenceList = 网络检测.__ENCList;
      bool lockTaken = false;
      try
      {
        Monitor.Enter(weakReferenceList, ref lockTaken);
        if (网络检测.__ENCList.Count == 网络检测.__ENCList.Capacity)
        {
          int num = 0;
          int index = 0;
          for (int count = 网络检测.__ENCList.Count; index < count; ++index)
          {
            if (网络检测.__ENCList[index].IsAlive)
            {
              if (index != num)
                网络检测.__ENCList[num] = 网络检测.__ENCList[index];
              ++num;
            }
          }
          网络检测.__ENCList.RemoveRange(num, 网络检测.__ENCList.Count - num);
          网络检测.__ENCList.Capacity = 网络检测.__ENCList.Count;
        }
        网络检测.__ENCList.Add(new WeakReference(RuntimeHelpers.GetObjectValue(value)));
      }
      finally
      {
        if (lockTaken)
          Monitor.Exit(weakReferenceList);
      }
    }

    [DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
      // The container is disposed only on a managed dispose where components were created, while
      // the base class is disposed in every case through the finally block.
      try
      {
        if (!disposing || this.components == null)
          return;
        this.components.Dispose();
      }
      finally
      {
        base.Dispose(disposing);
      }
    }

    /// <summary>
    /// Creates and lays out all controls. Each assignment goes through a property setter, which
    /// subscribes the Click, Tick, KeyPress, TextChanged and output handlers. The address list text
    /// is loaded from the resource file. The settings start at 4 packets, a 5 ms delay limit and 1
    /// minute.
    /// </summary>
    [DebuggerStepThrough]
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      ComponentResourceManager resources = new ComponentResourceManager(typeof (网络检测));
      this.Button1 = new Button();
      this.txtAddress = new TextBox();
      this.txtInfo = new TextBox();
      this.NotifyIcon1 = new NotifyIcon(this.components);
      this.Label1 = new Label();
      this.Label2 = new Label();
      this.iptext = new TextBox();
      this.Button2 = new Button();
      this.Process1 = new Process();
      this.Button3 = new Button();
      this.Timer1 = new System.Windows.Forms.Timer(this.components);
      this.Button4 = new Button();
      this.GroupBox1 = new GroupBox();
      this.TextBox3 = new TextBox();
      this.Label5 = new Label();
      this.TextBox2 = new TextBox();
      this.Label4 = new Label();
      this.TextBox1 = new TextBox();
      this.Label3 = new Label();
      this.GroupBox1.SuspendLayout();
      this.SuspendLayout();
      this.Button1.Location = new Point(296, 31);
      this.Button1.Name = "Button1";
      this.Button1.Size = new Size(80, 50);
      this.Button1.TabIndex = 0;
      this.Button1.Text = "检测";
      this.Button1.UseVisualStyleBackColor = true;
      this.txtAddress.Font = new Font("宋体", 12f, FontStyle.Bold, GraphicsUnit.Point, (byte) 134);
      this.txtAddress.Location = new Point(24, 31);
      this.txtAddress.Multiline = true;
      this.txtAddress.Name = "txtAddress";
      this.txtAddress.Size = new Size(250, 392);
      this.txtAddress.TabIndex = 1;
      this.txtAddress.Text = resources.GetString("txtAddress.Text");
      this.txtInfo.Location = new Point(398, 31);
      this.txtInfo.Multiline = true;
      this.txtInfo.Name = "txtInfo";
      this.txtInfo.ScrollBars = ScrollBars.Vertical;
      this.txtInfo.Size = new Size(250, 392);
      this.txtInfo.TabIndex = 2;
      this.NotifyIcon1.BalloonTipIcon = ToolTipIcon.Warning;
      this.NotifyIcon1.Icon = (Icon) resources.GetObject("NotifyIcon1.Icon");
      this.NotifyIcon1.Text = "网络监控";
      this.NotifyIcon1.Visible = true;
      this.Label1.AutoSize = true;
      this.Label1.Location = new Point(30, 8);
      this.Label1.Name = "Label1";
      this.Label1.Size = new Size(65, 12);
      this.Label1.TabIndex = 3;
      this.Label1.Text = "待检测IP：";
      this.Label2.AutoSize = true;
      this.Label2.Location = new Point(402, 7);
      this.Label2.Name = "Label2";
      this.Label2.Size = new Size(65, 12);
      this.Label2.TabIndex = 4;
      this.Label2.Text = "检测结果：";
      this.iptext.Location = new Point(280, 326);
      this.iptext.Name = "iptext";
      this.iptext.Size = new Size(112, 21);
      this.iptext.TabIndex = 5;
      this.Button2.Location = new Point(296, 353);
      this.Button2.Name = "Button2";
      this.Button2.Size = new Size(80, 39);
      this.Button2.TabIndex = 6;
      this.Button2.Text = "ping";
      this.Button2.UseVisualStyleBackColor = true;
      this.Process1.StartInfo.Domain = "";
      this.Process1.StartInfo.LoadUserProfile = false;
      this.Process1.StartInfo.Password = null;
      this.Process1.StartInfo.StandardErrorEncoding = null;
      this.Process1.StartInfo.StandardOutputEncoding = null;
      this.Process1.StartInfo.UserName = "";
      this.Process1.SynchronizingObject = this;
      this.Button3.Location = new Point(296, 398);
      this.Button3.Name = "Button3";
      this.Button3.Size = new Size(79, 24);
      this.Button3.TabIndex = 7;
      this.Button3.Text = "stop";
      this.Button3.UseVisualStyleBackColor = true;
      this.Button4.Location = new Point(296, 87);
      this.Button4.Name = "Button4";
      this.Button4.Size = new Size(79, 49);
      this.Button4.TabIndex = 8;
      this.Button4.Text = "停止";
      this.Button4.UseVisualStyleBackColor = true;
      this.GroupBox1.Controls.Add(this.TextBox3);
      this.GroupBox1.Controls.Add(this.Label5);
      this.GroupBox1.Controls.Add(this.TextBox2);
      this.GroupBox1.Controls.Add(this.Label4);
      this.GroupBox1.Controls.Add(this.TextBox1);
      this.GroupBox1.Controls.Add(this.Label3);
      this.GroupBox1.Location = new Point(280, 153);
      this.GroupBox1.Name = "GroupBox1";
      this.GroupBox1.Size = new Size(111, 160);
      this.GroupBox1.TabIndex = 9;
      this.GroupBox1.TabStop = false;
      this.GroupBox1.Text = "检测设置";
      this.TextBox3.Location = new Point(28, 133);
      this.TextBox3.Name = "TextBox3";
      this.TextBox3.Size = new Size(47, 21);
      this.TextBox3.TabIndex = 5;
      this.TextBox3.Text = "1";
      this.Label5.AutoSize = true;
      this.Label5.Location = new Point(4, 115);
      this.Label5.Name = "Label5";
      this.Label5.Size = new Size(101, 12);
      this.Label5.TabIndex = 4;
      this.Label5.Text = "检测频率（分钟）";
      this.TextBox2.Location = new Point(28, 88);
      this.TextBox2.Name = "TextBox2";
      this.TextBox2.Size = new Size(47, 21);
      this.TextBox2.TabIndex = 3;
      this.TextBox2.Text = "5";
      this.Label4.AutoSize = true;
      this.Label4.Location = new Point(6, 70);
      this.Label4.Name = "Label4";
      this.Label4.Size = new Size(101, 12);
      this.Label4.TabIndex = 2;
      this.Label4.Text = "异常延迟毫秒数：";
      this.TextBox1.Location = new Point(28, 41);
      this.TextBox1.Name = "TextBox1";
      this.TextBox1.Size = new Size(47, 21);
      this.TextBox1.TabIndex = 1;
      this.TextBox1.Text = "4";
      this.Label3.AutoSize = true;
      this.Label3.Location = new Point(6, 22);
      this.Label3.Name = "Label3";
      this.Label3.Size = new Size(77, 12);
      this.Label3.TabIndex = 0;
      this.Label3.Text = "检测包数量：";
      this.AutoScaleDimensions = new SizeF(6f, 12f);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new Size(671, 435);
      this.Controls.Add(this.GroupBox1);
      this.Controls.Add(this.Button4);
      this.Controls.Add(this.Button3);
      this.Controls.Add(this.Button2);
      this.Controls.Add(this.iptext);
      this.Controls.Add(this.Label2);
      this.Controls.Add(this.Label1);
      this.Controls.Add(this.txtInfo);
      this.Controls.Add(this.txtAddress);
      this.Controls.Add(this.Button1);
      this.Icon = (Icon) resources.GetObject("$this.Icon");
      this.MaximizeBox = false;
      this.Name = nameof (网络检测);
      this.Text = "网络检测";
      this.GroupBox1.ResumeLayout(false);
      this.GroupBox1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    /// <summary>
    /// The setter detaches the Click handler from the old button and attaches it to the new one
    /// while holding a lock on the form; assigning null only detaches.
    /// </summary>
    internal virtual Button Button1
    {
      [DebuggerNonUserCode] get
      {
        return this._Button1;
      }
      [DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)] set
      {
        EventHandler handler = new EventHandler(this.Button1_Click);
        if (this._Button1 != null)
          this._Button1.Click -= handler;
        this._Button1 = value;
        if (this._Button1 == null)
          return;
        this._Button1.Click += handler;
      }
    }

    internal virtual TextBox txtAddress
    {
      [DebuggerNonUserCode] get
      {
        return this._txtAddress;
      }
      [DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)] set
      {
        this._txtAddress = value;
      }
    }

    internal virtual TextBox txtInfo
    {
      [DebuggerNonUserCode] get
      {
        return this._txtInfo;
      }
      [DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)] set
      {
        this._txtInfo = value;
      }
    }

    internal virtual NotifyIcon NotifyIcon1
    {
      [DebuggerNonUserCode] get
      {
        return this._NotifyIcon1;
      }
      [DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)] set
      {
        EventHandler handler = new EventHandler(this.NotifyIcon1_DoubleClick);
        if (this._NotifyIcon1 != null)
          this._NotifyIcon1.DoubleClick -= handler;
        this._NotifyIcon1 = value;
        if (this._NotifyIcon1 == null)
          return;
        this._NotifyIcon1.DoubleClick += handler;
      }
    }

    internal virtual Label Label1
    {
      [DebuggerNonUserCode] get
      {
        return this._Label1;
      }
      [DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)] set
      {
        this._Label1 = value;
      }
    }

    internal virtual Label Label2
    {
      [DebuggerNonUserCode] get
      {
        return this._Label2;
      }
      [DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)] set
      {
        this._Label2 = value;
      }
    }

    internal virtual TextBox iptext
    {
      [DebuggerNonUserCode] get
      {
        return this._iptext;
      }
      [DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)] set
      {
        this._iptext = value;
      }
    }

    internal virtual Button Button2
    {
      [DebuggerNonUserCode] get
      {
        return this._Button2;
      }
      [DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)] set
      {
        EventHandler handler = new EventHandler(this.Button2_Click);
        if (this._Button2 != null)
          this._Button2.Click -= handler;
        this._Button2 = value;
        if (this._Button2 == null)
          return;
        this._Button2.Click += handler;
      }
    }

    /// <summary>
    /// OutputDataReceived of this designer-created process is routed to the same handler used by
    /// Button2's process.
    /// </summary>
    internal virtual Process Process1
    {
      [DebuggerNonUserCode] get
      {
        return this._Process1;
      }
      [DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)] set
      {
        DataReceivedEventHandler handler = new DataReceivedEventHandler(this.Process1_OutputDataReceived);
        if (this._Process1 != null)
          this._Process1.OutputDataReceived -= handler;
        this._Process1 = value;
        if (this._Process1 == null)
          return;
        this._Process1.OutputDataReceived += handler;
      }
    }

    internal virtual Button Button3
    {
      [DebuggerNonUserCode] get
      {
        return this._Button3;
      }
      [DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)] set
      {
        EventHandler handler = new EventHandler(this.Button3_Click);
        if (this._Button3 != null)
          this._Button3.Click -= handler;
        this._Button3 = value;
        if (this._Button3 == null)
          return;
        this._Button3.Click += handler;
      }
    }

    internal virtual System.Windows.Forms.Timer Timer1
    {
      [DebuggerNonUserCode] get
      {
        return this._Timer1;
      }
      [DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)] set
      {
        EventHandler handler = new EventHandler(this.Timer1_Tick);
        if (this._Timer1 != null)
          this._Timer1.Tick -= handler;
        this._Timer1 = value;
        if (this._Timer1 == null)
          return;
        this._Timer1.Tick += handler;
      }
    }

    internal virtual Button Button4
    {
      [DebuggerNonUserCode] get
      {
        return this._Button4;
      }
      [DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)] set
      {
        EventHandler handler = new EventHandler(this.Button4_Click);
        if (this._Button4 != null)
          this._Button4.Click -= handler;
        this._Button4 = value;
        if (this._Button4 == null)
          return;
        this._Button4.Click += handler;
      }
    }

    internal virtual GroupBox GroupBox1
    {
      [DebuggerNonUserCode] get
      {
        return this._GroupBox1;
      }
      [DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)] set
      {
        this._GroupBox1 = value;
      }
    }

    /// <summary>
    /// Both handlers move together: TextChanged restores the default value and KeyPress filters
    /// keys.
    /// </summary>
    internal virtual TextBox TextBox2
    {
      [DebuggerNonUserCode] get
      {
        return this._TextBox2;
      }
      [DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)] set
      {
        EventHandler handler1 = new EventHandler(this.TextBox2_TextChanged);
        KeyPressEventHandler handler2 = new KeyPressEventHandler(this.TextBox2_KeyPress);
        if (this._TextBox2 != null)
        {
          this._TextBox2.TextChanged -= handler1;
          this._TextBox2.KeyPress -= handler2;
        }
        this._TextBox2 = value;
        if (this._TextBox2 == null)
          return;
        this._TextBox2.TextChanged += handler1;
        this._TextBox2.KeyPress += handler2;
      }
    }

    internal virtual Label Label4
    {
      [DebuggerNonUserCode] get
      {
        return this._Label4;
      }
      [DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)] set
      {
        this._Label4 = value;
      }
    }

    internal virtual TextBox TextBox1
    {
      [DebuggerNonUserCode] get
      {
        return this._TextBox1;
      }
      [DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)] set
      {
        EventHandler handler1 = new EventHandler(this.TextBox1_TextChanged);
        KeyPressEventHandler handler2 = new KeyPressEventHandler(this.TextBox1_KeyPress);
        if (this._TextBox1 != null)
        {
          this._TextBox1.TextChanged -= handler1;
          this._TextBox1.KeyPress -= handler2;
        }
        this._TextBox1 = value;
        if (this._TextBox1 == null)
          return;
        this._TextBox1.TextChanged += handler1;
        this._TextBox1.KeyPress += handler2;
      }
    }

    internal virtual Label Label3
    {
      [DebuggerNonUserCode] get
      {
        return this._Label3;
      }
      [DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)] set
      {
        this._Label3 = value;
      }
    }

    internal virtual TextBox TextBox3
    {
      [DebuggerNonUserCode] get
      {
        return this._TextBox3;
      }
      [DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)] set
      {
        EventHandler handler1 = new EventHandler(this.TextBox3_TextChanged);
        KeyPressEventHandler handler2 = new KeyPressEventHandler(this.TextBox3_KeyPress);
        if (this._TextBox3 != null)
        {
          this._TextBox3.TextChanged -= handler1;
          this._TextBox3.KeyPress -= handler2;
        }
        this._TextBox3 = value;
        if (this._TextBox3 == null)
          return;
        this._TextBox3.TextChanged += handler1;
        this._TextBox3.KeyPress += handler2;
      }
    }

    internal virtual Label Label5
    {
      [DebuggerNonUserCode] get
      {
        return this._Label5;
      }
      [DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)] set
      {
        this._Label5 = value;
      }
    }

    /// <summary>
    /// Reads the interval in minutes from TextBox3; Val parses the leading number and Math.Round
    /// turns it into an int. It then disables Button1, which Timer1_Tick reads as the running flag,
    /// and starts the timer. For 2 minutes the interval is 60000 × 2 = 120000 ms. The checked
    /// product throws OverflowException above 35791 minutes.
    /// </summary>
    private void Button1_Click(object sender, EventArgs e)
    {
      int minutes = checked ((int) Math.Round(Conversion.Val(this.TextBox3.Text)));
      this.Button1.Enabled = false;
      this.Timer1.Interval = checked (60000 * minutes);
      this.Timer1.Enabled = true;
    }

    /// <summary>
    /// Sends TextBox1 pings to ipaddr one after another on the calling thread. Each reply or
    /// failure is logged to txtInfo, followed by the average and the error count. Returns true only
    /// when no packet failed and the average is at most TextBox2 milliseconds. Failed packets add
    /// no time but still count in the divisor: 4 packets with replies of 10, 20 and 30 ms and one
    /// failure average 60 / 4 = 15.
    /// </summary>
    private bool gotoPing(string ipaddr)
    {
      Ping ping = new Ping();
      int totalTime = 0;
      int errorCount = 0;
      int packetCount = checked ((int) Math.Round(Conversion.Val(this.TextBox1.Text)));
      int delayLimit = checked ((int) Math.Round(Conversion.Val(this.TextBox2.Text)));
      int packet = 1;
      while (packet <= packetCount)
      {
        try
        {
          // A reply with a non-success status counts as an error, while a host that cannot be
          // resolved throws and reaches the catch instead.
          PingReply reply = ping.Send(ipaddr);
          if (reply.Status != IPStatus.Success)
          {
            this.txtInfo.Text += "地址：" + ipaddr + "\r\n";
            this.txtInfo.Text += "失败：" + reply.Status.ToString() + "\r\n";
            checked { ++errorCount; }
          }
          else
          {
            this.txtInfo.Text += reply.Address.ToString() + " - " + Conversions.ToString(reply.RoundtripTime) + "ms\r\n";
            // RoundtripTime is a long, and the checked conversion throws if the running total
            // leaves int range.
            checked { totalTime = (int) (totalTime + reply.RoundtripTime); }
          }
        }
        catch (Exception ex)
        {
          // Records the exception for the VB Err object and clears it again, so the loop continues
          // and the failure is only counted.
          ProjectData.SetProjectError(ex);
          this.txtInfo.Text += "地址：" + ipaddr + "\r\n";
          this.txtInfo.Text += "Ping发生错误：" + ex.Message + "\r\n";
          checked { ++errorCount; }
          ProjectData.ClearProjectError();
        }
        checked { ++packet; }
      }
      ping.Dispose();
      // Divides by the requested packet count, not by the number of replies.
      float average = (float) ((double) totalTime / packetCount);
      this.txtInfo.Text += "平均：" + Conversions.ToString(average) + "毫秒\r\n";
      this.txtInfo.Text += "错误：" + Conversions.ToString(errorCount) + "\r\n";
      this.txtInfo.Text += "--------------------\r\n";
      // Placing the caret at the end and scrolling keeps the newest summary in view.
      this.txtInfo.Select(checked (this.txtInfo.Text.Length - 1), 0);
      this.txtInfo.ScrollToCaret();
      // Uses a non-short-circuit Or: the result is false when any packet failed or the average
      // exceeds the limit, so an average of 25 against a limit of 5 fails.
      return !(errorCount > 0 | (double) average > (double) delayLimit);
    }

    /// <summary>
    /// Minimizing hides the window so that only the tray icon remains. Every resize also forces the
    /// outer size back to 687 × 473, so the form cannot be resized.
    /// </summary>
    private void Form1_Resize(object sender, EventArgs e)
    {
      if (this.WindowState == FormWindowState.Minimized)
        this.Hide();
      this.Width = 687;
      this.Height = 473;
    }

    /// <summary>
    /// Brings the hidden form back from the tray by showing it and returning it from Minimized to
    /// Normal.
    /// </summary>
    private void NotifyIcon1_DoubleClick(object sender, EventArgs e)
    {
      this.ShowInTaskbar = true;
      this.Show();
      this.WindowState = FormWindowState.Normal;
    }

    /// <summary>
    /// Starts a continuous ping of the iptext host through a hidden cmd.exe. Text that
    /// Uri.CheckHostName classifies as Unknown, such as text containing a space, starts nothing.
    /// </summary>
    private void Button2_Click(object sender, EventArgs e)
    {
      string text = this.iptext.Text;
      if (Uri.CheckHostName(text) == UriHostNameType.Unknown)
        return;
      ProcessStartInfo processStartInfo = new ProcessStartInfo();
      processStartInfo.FileName = "cmd.exe";
      // The -t switch keeps ping running until the process is killed.
      processStartInfo.Arguments = " /c ping " + text + " -t";
      processStartInfo.UseShellExecute = false;
      processStartInfo.RedirectStandardOutput = true;
      processStartInfo.CreateNoWindow = true;
      // Stops any earlier ping process first, so only one runs and _process always holds the
      // newest.
      this.Button3_Click(sender, e);
      this._process = new Process();
      this._process.StartInfo = processStartInfo;
      // Output lines arrive one at a time on a thread-pool thread, but only after
      // BeginOutputReadLine, which must follow Start.
      this._process.OutputDataReceived += new DataReceivedEventHandler(this.Process1_OutputDataReceived);
      this._process.Start();
      this._process.BeginOutputReadLine();
    }

    /// <summary>
    /// Forwards each output line to AddMessage on the UI thread through a blocking Invoke; calls
    /// that are already on the UI thread are dropped. At end of stream Data is null, so AddMessage
    /// appends only a newline.
    /// </summary>
    private void Process1_OutputDataReceived(object sender, DataReceivedEventArgs e)
    {
      if (!this.txtInfo.InvokeRequired)
        return;
      this.txtInfo.Invoke(new AddMessageHandler(this.AddMessage), e.Data);
    }

    private void Form1_Load(object sender, EventArgs e)
    {
      // Keeps the selection shown while txtInfo lacks focus.
      this.txtInfo.HideSelection = false;
    }

    /// <summary>
    /// Cancelling the asynchronous read first stops any further lines from reaching txtInfo. Kill
    /// ends the process if it is still running and Close releases it. Resetting to null makes a
    /// repeated call do nothing.
    /// </summary>
    private void Button3_Click(object sender, EventArgs e)
    {
      if (this._process == null)
        return;
      this._process.CancelOutputRead();
      if (!this._process.HasExited)
        this._process.Kill();
      this._process.Close();
      this._process = null;
    }

    /// <summary>
    /// The timer stays off during the run, so later ticks cannot re-enter a long check. Blank or
    /// whitespace-only lines are skipped, and other lines are passed on untrimmed. Each failing
    /// address shows a modal message box. The timer is re-enabled only while Button1 is still
    /// disabled, so pressing Button4 during the run leaves monitoring stopped.
    /// </summary>
    private void Timer1_Tick(object sender, EventArgs e)
    {
      this.Timer1.Enabled = false;
      foreach (string strAddress in this.txtAddress.Lines)
      {
        if (Operators.CompareString(Strings.Trim(strAddress), "", false) != 0 && !this.gotoPing(strAddress))
          Interaction.MsgBox(strAddress + "网络通信异常，请检测", MsgBoxStyle.OkOnly, null);
      }
      this.Timer1.Enabled = !this.Button1.Enabled;
    }

    /// <summary>
    /// Stops monitoring and re-enables Button1, which also tells a Timer1_Tick still in progress
    /// not to restart the timer.
    /// </summary>
    private void Button4_Click(object sender, EventArgs e)
    {
      this.Timer1.Enabled = false;
      this.Button1.Enabled = true;
    }

    /// <summary>
    /// Lets through only digits and backspace; setting Handled suppresses every other character.
    /// </summary>
    private void TextBox1_KeyPress(object sender, KeyPressEventArgs e)
    {
      if (!(char.IsDigit(e.KeyChar) | e.KeyChar == '\b'))
        e.Handled = true;
      else
        e.Handled = false;
    }

    private void TextBox2_KeyPress(object sender, KeyPressEventArgs e)
    {
      if (!(char.IsDigit(e.KeyChar) | e.KeyChar == '\b'))
        e.Handled = true;
      else
        e.Handled = false;
    }

    private void TextBox3_KeyPress(object sender, KeyPressEventArgs e)
    {
      if (!(char.IsDigit(e.KeyChar) | e.KeyChar == '\b'))
        e.Handled = true;
      else
        e.Handled = false;
    }

    /// <summary>
    /// Resets an empty or non-positive value to the default 4. Setting Text raises TextChanged
    /// again, and that second call finds a valid value and stops.
    /// </summary>
    private void TextBox1_TextChanged(object sender, EventArgs e)
    {
      if (Operators.CompareString(this.TextBox1.Text, "", false) == 0)
        this.TextBox1.Text = Conversions.ToString(4);
      if (Conversion.Val(this.TextBox1.Text) <= 0.0)
        this.TextBox1.Text = Conversions.ToString(4);
    }

    /// <summary>
    /// Same rule, with a default of 5.
    /// </summary>
    private void TextBox2_TextChanged(object sender, EventArgs e)
    {
      if (Operators.CompareString(this.TextBox2.Text, "", false) == 0)
        this.TextBox2.Text = Conversions.ToString(5);
      if (Conversion.Val(this.TextBox2.Text) <= 0.0)
        this.TextBox2.Text = Conversions.ToString(5);
    }

    /// <summary>
    /// Same rule, with a default of 1.
    /// </summary>
    private void TextBox3_TextChanged(object sender, EventArgs e)
    {
      if (Operators.CompareString(this.TextBox3.Text, "", false) == 0)
        this.TextBox3.Text = Conversions.ToString(1);
      if (Conversion.Val(this.TextBox3.Text) <= 0.0)
        this.TextBox3.Text = Conversions.ToString(1);
    }

    /// <summary>
    /// Runs on the UI thread through Invoke; it appends the line and scrolls to the end.
    /// </summary>
    private void AddMessage(string msg)
    {
      this.txtInfo.Text += msg + Environment.NewLine;
      this.txtInfo.Select(checked (this.txtInfo.Text.Length - 1), 0);
      this.txtInfo.ScrollToCaret();
    }

    /// <summary>
    /// Delegate type that lets Invoke marshal AddMessage calls together with their string argument.
    /// </summary>
    private delegate void AddMessageHandler(string msg);
  }
}
