/*
 * Carries a single error message, set through the constructor or the property.
 */
namespace TalroNor.Models
{
    public class error
    {
        public string message { get; set; }

        public error() { }
        public error(string error) { message = error; }
    }
}
