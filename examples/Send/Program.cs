// Passes the first three command-line arguments to SendSMS and prints the string it returns.
System.Console.WriteLine(new GarreVel.GarreVel().SendSMS(args[0], args[1], args[2]));
