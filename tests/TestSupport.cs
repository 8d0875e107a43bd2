using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The windows share one message loop and Deck's static card images: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cribbage2D.Tests
{
  /// <summary>
  /// Starts the main window as Program.Main does, from the output folder so that cards/ is found,
  /// and reads the private parts that a test needs to drive.
  /// </summary>
  public static class TestSupport
  {
    public static Form1 StartForm1()
    {
      Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
      Form1 form1 = new Form1();
      form1.Show();
      Application.DoEvents();
      return form1;
    } // StartForm1()

    /// <summary>
    /// The value of a private field, such as Form1's GameFlowClass.
    /// </summary>
    public static T Field<T>(object owner, string name)
    {
      return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
    } // Field()

    /// <summary>
    /// Calls a private method, such as a control's event handler.
    /// </summary>
    public static object Call(object owner, string name, params object[] args)
    {
      return owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, args);
    } // Call()

    /// <summary>
    /// A menu item by its text, to click it as a user does.
    /// </summary>
    public static ToolStripMenuItem MenuItem(Form1 form1, string text)
    {
      foreach (ToolStripMenuItem menu in form1.MainMenuStrip.Items)
      {
        foreach (ToolStripItem item in menu.DropDownItems)
        {
          if (item.Text.Replace("&", "") == text)
          {
            return (ToolStripMenuItem)item;
          }
        }
      }
      return null;
    } // MenuItem()
  } // class TestSupport
} // namespace Cribbage2D.Tests
