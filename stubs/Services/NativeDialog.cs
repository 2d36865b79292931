// Stand-in for the pingak9 native dialog plugin: prints the dialog and keeps its callbacks until
// the host answers it.
using System;
using UnityEngine;

namespace pingak9
{
    public static class NativeDialog
    {
        static Action yesAction;
        static Action noAction;

        public static void OpenDialog(string title, string message, string yes, string no, Action yesAction, Action noAction)
        {
            Debug.Log("Dialog \"" + title + "\" " + message + " [" + yes + "/" + no + "]");
            NativeDialog.yesAction = yesAction;
            NativeDialog.noAction = noAction;
        }

        /// <summary>
        /// The host's answer to the open dialog; nothing happens when none is open.
        /// </summary>
        public static void Answer(bool yes)
        {
            Action action = yes ? yesAction : noAction;
            yesAction = null;
            noAction = null;
            if (action != null)
                action();
        }
    }
}
