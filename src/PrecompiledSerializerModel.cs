using System;
using System.IO;
using ProtoBuf;
using ProtoBuf.Meta;
using ProtoBuf.Serializers;

/// <summary>
/// The protobuf model of the game's [ProtoContract] types (the player profile entries and the shop
/// cache), made by ProtobufPrecompiler. A player build that can't emit code at run time ships it
/// pregenerated; here each type's serializer is handed on from protobuf-net's runtime model,
/// which builds it from the same attributes, so the bytes are the same.
/// </summary>
public sealed class PrecompiledSerializer : TypeModel
{
    private static readonly object buildLock = new object();
    private static bool built;

    /// <summary>
    /// A generated model is complete when it is made, so the runtime model is built here, once,
    /// for every contract type of the game, rather than on the first save or load.
    /// </summary>
    public PrecompiledSerializer()
    {
        lock (buildLock)
        {
            if (built)
            {
                return;
            }

            foreach (Type type in typeof(PrecompiledSerializer).Assembly.GetTypes())
            {
                if (Attribute.IsDefined(type, typeof(ProtoContractAttribute), false))
                {
                    RuntimeTypeModel.Default.Add(type, true);
                }
            }
            RuntimeTypeModel.Default.CompileInPlace();
            built = true;
        }
    }

    protected override ISerializer<T> GetSerializer<T>()
    {
        return SerializerOf<T>.instance;
    }

    private static class SerializerOf<T>
    {
        public static readonly ISerializer<T> instance = FromRuntimeModel();

        private static ISerializer<T> FromRuntimeModel()
        {
            // A writer state is protobuf-net's public way to ask a model for its serializer.
            var state = ProtoWriter.State.Create(Stream.Null, RuntimeTypeModel.Default);
            try
            {
                return state.GetSerializer<T>();
            }
            catch (InvalidOperationException)
            {
                // Not a type the runtime model can serialize either: protobuf-net reports it for
                // this model when it finds no serializer.
                return null;
            }
            finally
            {
                state.Dispose();
            }
        }
    }
}
