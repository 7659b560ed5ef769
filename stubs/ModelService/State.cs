// Stands in for the model service, which can't be had here: the state that it keeps in memory.
using System.Security.Cryptography;
using System.Text;
using Autodesk.C4R.Model.Client.DataContracts;
using Autodesk.C4R.Model.Client.DataContracts.ModelData;
using Newtonsoft.Json;

namespace ModelService
{
    public class ServiceState
    {
        public ProjectInfo Project { get; set; }

        public List<ModelState> Models { get; set; } = new();

        [JsonIgnore]
        public Dictionary<string, User> Users { get; } = new();

        /// <summary>
        /// Users get ids 1, 2, ... in the order they are first seen.
        /// </summary>
        public User UserNamed(string name)
        {
            if (!Users.TryGetValue(name, out var user))
            {
                Users[name] = user = new User { UserId = Users.Count + 1, UserName = name };
            }

            return user;
        }

        public List<User> UsersWithIds(IEnumerable<int> ids) => Users.Values.Where(u => ids.Contains(u.UserId)).OrderBy(u => u.UserId).ToList();

        public bool IsProject(string id)
            => string.Equals(id, Project.Guid.ToString(), StringComparison.OrdinalIgnoreCase) || id == Project.ProjectId;
    }

    public class ProjectInfo
    {
        public Guid Guid { get; set; }

        public string HubId { get; set; }

        public string ProjectId { get; set; }

        public string Name { get; set; }
    }

    public class HistoryEntry : CompleteModelHistoryDto
    {
        public List<DataResource> Resources { get; set; } = new();
    }

    public class ModelState
    {
        public Model Model { get; set; }

        public string Source { get; set; }

        public List<string> ExternalServices { get; set; } = new();

        public List<HistoryEntry> History { get; set; } = new();

        /// <summary>
        /// Every element the model knows of, with its workset and owner (0 is nobody).
        /// </summary>
        [JsonIgnore]
        public SortedDictionary<int, OwnedElement> Elements { get; } = new();

        [JsonIgnore]
        public SortedDictionary<int, OwnedWorkset> Worksets { get; } = new();

        [JsonIgnore]
        public List<EditingRequest> Requests { get; } = new();

        public int LatestVersion => History.Count == 0 ? 0 : History.Max(h => h.TimelineVersion);

        public OwnedElement Element(Element element)
        {
            if (!Elements.TryGetValue(element.ElementId, out var owned))
            {
                Elements[element.ElementId] = owned = new OwnedElement { ElementId = element.ElementId, WorksetId = element.WorksetId };
            }

            return owned;
        }

        public OwnedWorkset Workset(int worksetId)
        {
            if (!Worksets.TryGetValue(worksetId, out var owned))
            {
                Worksets[worksetId] = owned = new OwnedWorkset { WorksetId = worksetId };
            }

            return owned;
        }

        public IEnumerable<int> Holders => Elements.Values.Select(e => e.Owner).Concat(Worksets.Values.Select(w => w.Owner)).Where(o => o != 0).Distinct();

        /// <summary>
        /// Changes whenever the users who hold something or the open editing requests change.
        /// </summary>
        public string ETag
        {
            get
            {
                var text = string.Join(",", Holders.OrderBy(h => h)) + "|" + string.Join(",", Requests.Select(r => r.RequestGuid));
                return "\"" + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text)))[..16] + "\"";
            }
        }

        public CombinedElementInfo Combined(OwnedElement element) => new CombinedElementInfo
        {
            OwnedElement = Copy(element),
            ActiveElement = new ActiveElement { ElementId = element.ElementId, WorksetId = element.WorksetId, ModelVersion = LatestVersion }
        };

        public CombinedWorksetInfo Combined(OwnedWorkset workset) => new CombinedWorksetInfo
        {
            OwnedWorkset = new OwnedWorkset { WorksetId = workset.WorksetId, Owner = workset.Owner },
            ActiveWorkset = new ActiveWorkset { WorksetId = workset.WorksetId }
        };

        public static OwnedElement Copy(OwnedElement element)
            => new OwnedElement { ElementId = element.ElementId, WorksetId = element.WorksetId, Owner = element.Owner };

        /// <summary>
        /// Frees all that the users hold and drops their editing requests.
        /// </summary>
        public RelinquishAllMineResponse Relinquish(ServiceState state, ICollection<int> userIds)
        {
            var elements = Elements.Values.Where(e => userIds.Contains(e.Owner)).ToList();
            var worksets = Worksets.Values.Where(w => userIds.Contains(w.Owner)).ToList();
            var requests = Requests.Where(r => userIds.Contains(r.RequestorId)).ToList();
            elements.ForEach(e => e.Owner = 0);
            worksets.ForEach(w => w.Owner = 0);
            Requests.RemoveAll(requests.Contains);
            return new RelinquishAllMineResponse
            {
                OwnedElements = elements.Select(Copy).ToList(),
                OwnedWorksets = worksets.Select(w => new OwnedWorkset { WorksetId = w.WorksetId }).ToList(),
                Users = state.UsersWithIds(userIds),
                UpdatedRequests = new List<EditingRequest>(),
                DeletedRequests = requests.Select(r => r.RequestGuid).ToList()
            };
        }
    }
}
