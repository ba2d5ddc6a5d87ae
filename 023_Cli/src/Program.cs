/*
 * Maps the first command-line argument to a mode string for the bootstrap Program constructor;
 * -export, -dump and -import also pass the second argument. With no arguments, or an unrecognised
 * one, no bootstrap is created.
 */
using System;
using Dradario.Isupos.Client.Bootstrap;

namespace Cli
{
	class Program
	{
		static void Main(string[] args)
		{
   			if(args.Length >= 1) {
   				if(args[0] == "-cli") {
   					Dradario.Isupos.Client.Bootstrap.Program bootstrap = new Dradario.Isupos.Client.Bootstrap.Program("cli");
   				}
	   			// The else below pairs with this -gui check, so -status, -whoami and
	   			// --post-install are tested whenever the first argument is not -gui.
	   			if(args[0] == "-gui") {
	   	 			Dradario.Isupos.Client.Bootstrap.Program bootstrap = new Dradario.Isupos.Client.Bootstrap.Program("ui");
   		}
   		else {
   			// Returning here skips the two-argument checks below.
   			if(args[0] == "-status") { Console.WriteLine("I will have a hellest next week! Neither hell nor heller, just hellest"); return; }
   			
	   		if(args[0] == "-whoami") { Dradario.Isupos.Client.Bootstrap.Program bootstrap = new Dradario.Isupos.Client.Bootstrap.Program("who"); }
	   		else 
				if(args[0] == "--post-install") {
					Dradario.Isupos.Client.Bootstrap.Program bootstrap = new Dradario.Isupos.Client.Bootstrap.Program("postinstall");
				}
   		}
   		}
   		
   		// A lone -export, -dump or -import with no second argument matches nothing.
   		if(args.Length >= 2) {
	   		if(args[0] == "-export") { Dradario.Isupos.Client.Bootstrap.Program bootstrap = new Dradario.Isupos.Client.Bootstrap.Program("dbexport", args[1]); }
	   		
	   		if(args[0] == "-dump") { Dradario.Isupos.Client.Bootstrap.Program bootstrap = new Dradario.Isupos.Client.Bootstrap.Program("dump", args[1]); }
	   		
	   		if(args[0] == "-import") { Dradario.Isupos.Client.Bootstrap.Program bootstrap = new Dradario.Isupos.Client.Bootstrap.Program("dbimport", args[1]); }
		}
		}
	}
}
