// Stand-in for HandyControl.Interactivity.ControlCommands (outside code, not served here): the
// routed Close command that a Dialog answers by closing itself.
using System.Windows.Input;

namespace HandyControl.Interactivity
{
    public static class ControlCommands
    {
        public static RoutedCommand Close { get; } = new RoutedCommand(nameof(Close), typeof(ControlCommands));
    }
}
