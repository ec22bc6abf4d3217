/*
 * ParseHandler is a static registry keyed by ushort command id. Each entry holds a Type, a
 * FieldInfo and a Handler. Register adds an entry for an id, Find looks one up, and Excute runs
 * the entry's handler on a Cmd.Command.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public sealed class ParseHandler
{
	public delegate bool Handler(Cmd.Command cmd);
	public class Element
	{
		public System.Type type;
		public FieldInfo data;
		public Handler handler;
		public Element(Type _type, FieldInfo _data, Handler _handler)
		{
			type = _type;
			data = _data;
			handler = _handler;
		}
	};

	private static Dictionary<ushort, Element> ms_map = new Dictionary<ushort, Element>();
	public static Element Find(ushort cmdId)
	{
		Element ret = null;
		if(!ms_map.TryGetValue(cmdId, out ret))
		{
			return null;
		}

		return ret;
	}

	public static void Register(ushort cmdId, Type type, FieldInfo data, Handler handler)
	{
		Element ret = null;
		// A duplicate id keeps the first registration, and the error it reports goes through
		// Logger, which prints nothing.
		if(ms_map.TryGetValue(cmdId, out ret))
		{
			Logger.Error("Command id have already existed");
			return;
		}

		ms_map.Add(cmdId, new Element(type, data, handler));
	}

	/// <summary>
	/// An unknown id returns false, so false can mean either that nothing is registered or that the
	/// handler itself returned false.
	/// </summary>
	public static bool Excute(ushort cmdId,Cmd.Command cmd)
	{
		Element ret = null;
		if (!ms_map.TryGetValue(cmdId, out ret))
		{
			return false;
		}

		return ret.handler(cmd);
	}
}
