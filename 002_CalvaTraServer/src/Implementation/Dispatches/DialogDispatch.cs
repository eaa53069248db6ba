/*
 * Converts a "di" dispatch into a "dialog" command. The first value is a string of button letters
 * and the second is the message text, and each known letter adds one named button to the list sent
 * to the client.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Implementation.Dispatches
{
    [Export(typeof(IDispatch))]
    [Dispatch("di")]
    class DialogDispatch : IDispatch
    {
        [Import]
        public IOutputHandler Output { get; set; }

        public void Dispatch(IUser user, params object[] data)
        {
            if (data.Length < 2)
                return;

            var buttons = data[0] as string;
            var message = data[1] as string;

            if (buttons == null || message == null)
                return;

            // The button order follows the checks below, not the order of the letters. Each letter
            // is matched case-sensitively anywhere in the string, so "NYK" yields ok, yes, no.
            // Unknown letters are ignored, so the list can be empty.
            var buttonList = new List<string>(4);

            if (buttons.IndexOf('K') != -1)
                buttonList.Add("ok");
            if (buttons.IndexOf('Y') != -1)
                buttonList.Add("yes");
            if (buttons.IndexOf('N') != -1)
                buttonList.Add("no");
            if (buttons.IndexOf('C') != -1)
                buttonList.Add("cancel");
            if (buttons.IndexOf('O') != -1)
                buttonList.Add("override");
            
            Output.OutputCommand(user, "dialog", new
            {
                message = message,
                buttons = buttonList
            });
        }
    }
}
