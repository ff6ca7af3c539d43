// Stand-in for the Touch Controls Kit (TouchControlsKit): the actions of the on-screen buttons.
// The touch screen's side is SetAction, which sets an action's event for the next frame only.
using System.Collections.Generic;

namespace TouchControlsKit
{
    public enum EActionEvent { Down, Press, Up, Click }

    public static class TCKInput
    {
        static readonly HashSet<(string, EActionEvent)> events = new HashSet<(string, EActionEvent)>();

        public static bool GetAction(string actionName, EActionEvent actionEvent)
        {
            return events.Contains((actionName, actionEvent));
        }

        public static void SetAction(string actionName, EActionEvent actionEvent)
        {
            events.Add((actionName, actionEvent));
        }

        internal static void Clear()
        {
            events.Clear();
        }
    }
}
