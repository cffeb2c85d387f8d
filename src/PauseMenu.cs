/*
 * Pause dialog that fills its message text and button actions from positional open arguments.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MenuBase<PauseMenu>
{
    public Text txtMessage;

    public Button btnCancel;
    public Button btnConfirm;


    protected override void OnMenuOpen(params object[] args)
    {
        // Arguments are read by position (0 message, 1 confirm action, 2 cancel action), and any
        // missing trailing one comes back null.
        var message = args.ExtractArg<string>(0);
        var confirmAction = args.ExtractArg<Action>(1);
        var cancelAction = args.ExtractArg<Action>(2);


        if (!string.IsNullOrEmpty(message))
            txtMessage.text = message;

        if (confirmAction != null)
            btnConfirm.onClick.AddListener(() => confirmAction());

        if (cancelAction != null)
            btnCancel.onClick.AddListener(() => cancelAction());
    }
}
