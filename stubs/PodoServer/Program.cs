// Starts the stand-in for the challenge server (see ChallengeServer.cs).
PodoServer.ChallengeServer.Create(args).Run();
