// The phone stand-in's command line: starts the app, then runs one command a line from standard input.
using PodoDevice;

var options = new PhoneOptions();
for (var i = 0; i + 1 < args.Length; i += 2)
{
    switch (args[i])
    {
        case "--platform": options.Platform = args[i + 1]; break;
        case "--data": options.DataFolder = args[i + 1]; break;
        case "--steps": options.StepsFile = args[i + 1]; break;
    }
}
var terminal = Console.Out;
using var phone = new Phone(options);
terminal.Write(phone.Start());
string line;
while ((line = Console.ReadLine()) != null)
{
    if (!string.IsNullOrWhiteSpace(line))
    {
        terminal.WriteLine("> " + line);
        terminal.Write(phone.Run(line));
    }
}
