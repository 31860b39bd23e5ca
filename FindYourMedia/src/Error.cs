/*
 * Sends messages to Output.Message under the "exception" or "error" category, adding a non-empty
 * cause in braces after the message.
 */
using SyreTro;

internal class Error {
    public Error() {
    }

    public static void ExceptionMessage(string exceptionMessage) {
        ExceptionMessage(exceptionMessage, "");
    }

    public static void ExceptionMessage(string exceptionMessage, string cause) {
        Output.Message(exceptionMessage +
                  (cause == "" ? "" : " {" + cause + "}"),
                  "exception");
    }

    internal static void Message(string message) {
        Output.Message(message, "error");
    }
}
