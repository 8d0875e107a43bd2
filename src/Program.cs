using System;
using System.Windows.Forms;

namespace Cribbage2D
{
  static class Program
  {
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main()
    {
      Application.Run(new Form1());
    } // Main()
  } // class Program
} // namespace Cribbage2D
