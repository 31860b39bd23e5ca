/*
 * Shows a modal two-button dialog whose constructor blocks in Run until the user answers, with the
 * Response handler setting ok only for Ok or Yes. YesNo reads ok right after construction and then
 * destroys the dialog.
 */
using Gtk;

namespace MiBibGtk
{
	public class DialogForm : Dialog {
		internal bool ok;
		
		internal DialogForm(Gtk.Window win, string title, string text, ResponseType rt1, ResponseType rt2) 
		: base(title, win, DialogFlags.DestroyWithParent)
		{
			Label l=new Label(text);
			this.HasSeparator=false;
			this.Modal=true;

			VBox.Add(l);
			l.Show ();
			AddButton(LabelText(rt1),rt1);
			AddButton(LabelText(rt2),rt2);
			Response += new ResponseHandler(This_Response);
			Run();
		}
		
		public static bool YesNo(Fenster f, string title, string text) {
			DialogForm d=new DialogForm(f, title, text, ResponseType.Yes, ResponseType.No);
			bool ret=d.ok;
			d.Destroy();
			return ret;
		}
		
		public static string LabelText(ResponseType rt) {
			if (rt==ResponseType.Cancel) return "cancel";
			if (rt==ResponseType.No) return "no";
			if (rt==ResponseType.Ok) return "ok";
			if (rt==ResponseType.Yes) return "yes";
			// Any other response type, such as Close, gets the label "error".
			return "error";
		}
		
		void This_Response(object o, ResponseArgs args) {
			if (args.ResponseId==ResponseType.Ok || args.ResponseId==ResponseType.Yes) ok=true;
		}
    }
}
