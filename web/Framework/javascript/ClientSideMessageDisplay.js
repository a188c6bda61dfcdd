// Shows on the page the messages and errors that the server hands to the client.
var ClientSideMessageDisplay = {
    // Called with the error's message and the exception as a JSON object (type, message and,
    // where detailed messages are on, stackTrace).
    OnServer_ApplicationError: function (message, exception) {
        var box = document.getElementById("ClientSideMessageDisplay");
        if (!box) {
            box = document.createElement("div");
            box.id = "ClientSideMessageDisplay";
            box.className = "ClientSideMessageDisplay";
            document.body.appendChild(box);
        }
        var line = document.createElement("div");
        line.appendChild(document.createTextNode(message));
        box.appendChild(line);
        if (exception && exception.stackTrace) {
            var trace = document.createElement("pre");
            trace.appendChild(document.createTextNode(exception.stackTrace));
            box.appendChild(trace);
        }
    }
};
