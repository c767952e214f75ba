// Stand-in for the MsgPack ObjectPacker (MessagePack serializer for Unity), written from how
// MsgPackHelper calls it: packs and unpacks plain objects by their public fields through NuGet
// MessagePack's contractless resolver.
using System;
using MessagePack;
using MessagePack.Resolvers;

namespace MsgPack
{
	public class ObjectPacker
	{
		static readonly MessagePackSerializerOptions Options = ContractlessStandardResolver.Options;

		public byte[] Pack(object o) { return MessagePackSerializer.Serialize(o.GetType(), o, Options); }

		public object Unpack(Type type, byte[] buf) { return MessagePackSerializer.Deserialize(type, buf, Options); }
	}
}
