/*
 * Modal password prompt. The constructor runs the dialog until a response, the handler records
 * either a cancel or a match against the "MySQL" ini value, and Start turns those flags into a
 * result and a warning.
 */
using Gtk;
using MiBibGtk;
using SyreTro;

internal class DialogPass: Dialog {
  
  internal bool cancel;
  internal bool ok;
  private Entry entry = new Entry();

  internal DialogPass(Window win): base("password", win, DialogFlags.DestroyWithParent) {
    entry.HeightRequest = 1;
    entry.WidthRequest = 1;
    HasSeparator = false;
    Modal = true;
    VBox.Add(entry);
    entry.Show();
    AddButton(
      DialogForm.LabelText(ResponseType.Ok),
      ResponseType.Ok
    );
    AddButton(
      DialogForm.LabelText(ResponseType.Cancel),
      ResponseType.Cancel
    );
    Response += new ResponseHandler(This_Response);
    Run();
  }

  internal static bool Start(Fenster f) {
    DialogPass dp = new DialogPass(f);
    bool canc = dp.cancel;
    bool ok = dp.ok;
    dp.Destroy();

    if (canc)
      return false;
       
    // Any response other than Cancel with non-matching text ends here, including closing the
    // window.
    if (!ok) {
      f.Message(MessageType.Warning, "password not accepted");
      return false;
    }
      
    return true;
  }
  
  private void This_Response(object o, ResponseArgs args) {
    if (args.ResponseId == ResponseType.Cancel)
      cancel = true;
    else if (entry.Text == Ini.GetString("MySQL"))
      ok = true;
  }
  
}
