/*
 * Data contracts that identify a stream by Guid, in two concrete forms: one names an entity and
 * its file stream property, the other names a full file path. The KnownType attributes on the
 * abstract base let the serializer accept either subclass where a StreamIdentificator is declared.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    [DataContract(Namespace = "http://ixteVo.de/RiaFramework/RiaServiceInterface")]
    [KnownType(typeof(SqlFileStreamIdentificator))]
    [KnownType(typeof(FileStreamIdentificator))]
    public abstract class StreamIdentificator
    {
        [DataMember]
        public Guid Id;
    }

    [DataContract(Namespace = "http://ixteVo.de/RiaFramework/RiaServiceInterface")]
    public class SqlFileStreamIdentificator : StreamIdentificator
    {
        [DataMember]
        public EntityId EntityId;

        [DataMember]
        public String FileStreamPropertyName;
    }

    [DataContract(Namespace = "http://ixteVo.de/RiaFramework/RiaServiceInterface")]
    public class FileStreamIdentificator : StreamIdentificator
    {
        [DataMember]
        public String FullFilePath;
    }
}
