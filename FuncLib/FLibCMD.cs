/*
 * Parses command-line arguments of the forms /KEY, /KEY=value and CMD=name, comparing keys
 * case-insensitively. Each method scans args on its own and stops at the first matching argument;
 * HasCommand only delegates to GetCommand.
 */
using System;
using System.Runtime.CompilerServices;

namespace FuncLib
{
	public static class FLibCMD
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool CheckForCommandLineKey(string[] args, string Key, bool CheckValue)
		{
			bool keyFound = false;
			// Normalises the key, so "log" and "/Log" both become "/LOG"; matching is by prefix,
			// so "/LOG" also matches "/LOGFILE=x".
			if (!Key.StartsWith("/"))
				Key = "/" + Key;
			Key = Key.ToUpper();

			for (int i = 0; i < args.Length; i++)
			{
				if (args[i].ToUpper().StartsWith(Key))
				{
					if (CheckValue == false)
					{
						keyFound = true;
						break;
					}
					else
					{
						// With CheckValue set, the first matching argument must contain '=' or the
						// scan stops and false is returned.
						string [] values = args[i].Split('=');
						if (values.Length < 2)
							break;

						keyFound = true;
						break;
					}
				}
			}

			return keyFound;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool	GetCommand(string[] args, string Command)
		{
			bool	Result = false;
			Command = Command.ToUpper();
			for (int i = 0; i < args.Length; i++)
			{
				// Only the first argument that begins with CMD is examined: "cmd=Backup" matches
				// Command "backup", while "CMD=a=b" splits into three parts and fails.
				if (args[i].ToUpper().StartsWith("CMD"))
				{
					string[] arg = args[i].Split('=');
					if (arg.Length == 2 && arg[1].ToUpper() == Command.ToUpper())
					{
						Result = true;
						break;
					}
					else
					{
						break;
					}
				}
			}

			return Result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetCommandLineValue(string[] args, string Key)
		{
			string commandLineValue = string.Empty;
			if (!Key.StartsWith("/"))
				Key = "/" + Key;
			Key = Key.ToUpper();

			for (int i = 0; i < args.Length; i++)
			{
				string[] values = args[i].Split('=');

				// The text before the first '=' must equal the key exactly, unlike the prefix test
				// in CheckForCommandLineKey.
				if (values[0].Trim().ToUpper() == Key)
				{
					// The parts after the key are trimmed and rejoined with '=', so "/conn= a=b "
					// yields "a=b", and a bare "/conn" yields an empty string.
					for (int x = 1; x < values.Length; x++)
					{
						commandLineValue += values[x].Trim();
						if (x < values.Length - 1)            // only if not last part
						{
							commandLineValue += "=";
						}
					}
					break;
				}
			}

			return commandLineValue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool	HasCommand(string[] args, string Command)
		{
			return GetCommand(args, Command);
		}
	}
}
