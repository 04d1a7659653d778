/*
 * Exposes whether line information is available, along with a line number and position.
 */
namespace Newtonsoft.Json
{
    public interface IJsonLineInfo
    {
        bool HasLineInfo();

        int LineNumber { get; }

        int LinePosition { get; }
    }
}
