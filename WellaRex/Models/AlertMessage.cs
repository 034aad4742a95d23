/*
 * Message sent through the messenger when a task fails; App shows it in a message box.
 */
namespace WellaRex.Models
{
    public class AlertMessage
    {
        public string Title { get; set; }

        public string Message { get; set; }
    }
}
