// Stand-in for Photon's client library (ExitGames.Client.Photon): PhotonPeer.RegisterType records the custom types RPCs may carry;
// the offline room runs every RPC here, so it never needs their bytes.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public delegate byte[] SerializeMethod(object customObject);
	public delegate object DeserializeMethod(byte[] serializedCustomObject);

	public class PhotonPeer
	{
		static readonly Dictionary<Type, byte> types = new Dictionary<Type, byte>();

		public static bool RegisterType(Type customType, byte code, SerializeMethod serializeMethod, DeserializeMethod constructor)
		{
			if (types.ContainsKey(customType) || types.ContainsValue(code)) return false;
			types[customType] = code;
			return true;
		}
	}
}
