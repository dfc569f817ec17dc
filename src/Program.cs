/*
 * Starts the application by running the 网络检测 form on the main thread.
 */
using System;
using System.Windows.Forms;

namespace WindowsApplication2
{
  internal static class Program
  {
    [STAThread]
    private static void Main()
    {
      Application.Run(new 网络检测());
    }
  }
}
