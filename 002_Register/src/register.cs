/*
 * Loads a .NET assembly from a file path and registers or unregisters it for COM through
 * RegistrationServices. The constructor does all the work: it picks the action from exactly two
 * arguments, or else prints usage. Load or registration failures are written to standard error,
 * not thrown.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;

namespace Register
{
	/**
	 * Register/unregister a (.NET) assembly. 
	 */
	class Register
	{
		internal String[] usage = {
			"Usage:",
			"register.exe /register <assembly>",
			"register.exe /unregister <assembly>" 
		};

		public void
		RegisterAssembly(String strAssemblyFile)
		{
			try
			{
				Assembly	a = Assembly.LoadFrom(strAssemblyFile);
				RegistrationServices 	rs;

				rs = new RegistrationServices();
				// SetCodeBase also records the assembly's file path in its registration.
				rs.RegisterAssembly(a, 
					AssemblyRegistrationFlags.SetCodeBase);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Error registering assembly '" +
					strAssemblyFile + "'");
				Console.Error.WriteLine(e.Message);
			}
		}

		public void
		UnRegisterAssembly(String strAssemblyFile)
		{
			try
			{
				Assembly	a = Assembly.LoadFrom(strAssemblyFile);
				RegistrationServices 	rs;

				rs = new RegistrationServices();
				rs.UnregisterAssembly(a);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Error unregistering assembly '" +
					strAssemblyFile + "'");
				Console.Error.WriteLine(e.Message);
			}
		}

		private void 
		printUsage()
		{
			foreach (String line in usage)
			{
				Console.WriteLine(line);
			}
		}

		public Register(String[] args)
		{
			// The match is exact and case-sensitive, so "/Register" or a third argument falls
			// through to usage.
			if (args.Length == 2 && args[0].Equals("/unregister"))
			{
				UnRegisterAssembly(args[1]);
			}
			else if (args.Length == 2 && args[0].Equals("/register"))
			{
				RegisterAssembly(args[1]);
			}
			else
			{
				printUsage();
			}
		}

		static void Main(String[] args)
		{
			Register	reg;
			reg = new Register(args);
		}
	}
}
