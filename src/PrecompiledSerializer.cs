using System;
using ProtoBuf.Meta;

/// <summary>
/// It loads all compiled protobuf serializer.
/// </summary>
public static class ProtobufPrecompiler
{
	/// <summary>
	/// Creates the precompiled serializer
	/// </summary>
	/// <returns>The precompiled serializer.</returns>
	public static TypeModel CreatePrecompiledSerializerOrGetDefault()
	{
        // Each call builds a new PrecompiledSerializer instance, so callers wanting one shared
        // model should keep the result.
        return new PrecompiledSerializer();
    }
}

public sealed class ProtobufPrecompilerProxy : MarshalByRefObject
{
}
