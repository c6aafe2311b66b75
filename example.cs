/*
 * Sends one SMS through OtenetCorporate with username, password, recipient and text taken from the
 * first four command-line arguments.
 */
#:project src
using System;
using System.Collections.Generic;
using SmsServiceOtenetCorporate;

OtenetCorporate service = new OtenetCorporate();
service.Init(new Dictionary<string, string> { { "username", args[0] }, { "password", args[1] } });
bool sent = service.SendSmsMessage(args[2], args[3]);
Console.WriteLine(service.Name + (sent ? ": sent" : ": not sent"));
