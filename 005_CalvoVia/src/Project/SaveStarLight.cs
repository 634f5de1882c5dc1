/*
 * Bundles one save request as a protobuf-net contract: the page, project, subset, name and
 * check-in flag travel together, and SaveType tells which kind of save it is.
 */
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using ProtoBuf;

namespace CalvoVia.Project
{
    [ProtoContract]
    public class SaveStarLight
    {
        [ProtoMember(1)]
        public PresPageS Page { get; set; }

        [ProtoMember(2)]
        public PresProject Project { get; set; }

        [ProtoMember(3)]
        public ESaveType SaveType { get; set; }

        [ProtoMember(4)]
        public string Name { get; set; }

        [ProtoMember(5)]
        public StarSubset Subset { get; set; }

        [ProtoMember(6)]
        public bool CheckIn { get; set; }

        /// <summary>
        /// The first twelve members take 0 to 11 implicitly and the rest are pinned to 12 to 17;
        /// the integer is what gets serialized, so new kinds belong at the end with fresh numbers.
        /// </summary>
        public enum ESaveType
        {
            Page,
            Project,
            NewProject,
            SaveProjectAs,
            Subset,
            NewSubset,
            Backup,
            DeleteSubset,
            RemoveProject,
            ModifySubset,
            ImportPage,
            SaveProjectList,
            AddBackup = 12,
            AddProject = 13,
            AddProjectSaveAs = 14,
            IntegratePage = 15,
            SaveRearrangeSubset = 16,
            SaveSubset = 17
        }
    }

}
