// Stand-in for the native-dialog plugin's MobileNativeDialog: prints "Dialog: <title>: <message>";
// the host answers the open dialog (current) with Answer, which raises OnComplete.
using System;

public class MobileNativeDialog
{
	public static MobileNativeDialog current;

	public event Action<MNDialogResult> OnComplete = delegate { };

	public MobileNativeDialog (string title, string message) {
		Console.WriteLine ("Dialog: " + title + ": " + message);
		current = this;
	}

	public void Answer (MNDialogResult result) {
		OnComplete (result);
	}
}
