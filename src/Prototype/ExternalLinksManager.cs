using System.Collections.Generic;

namespace Prototype
{
    /// <summary>
    /// Keeps the open links. An application pause means the player left through one, so each
    /// non-static link is closed.
    /// </summary>
    public static class ExternalLinksManager
    {
        private static HashSet<IExternalLink> links = new HashSet<IExternalLink>();

        /// <summary>
        /// Listens to application pauses only while a link is open.
        /// </summary>
        public static void AddLink(IExternalLink link)
        {
            if (links.Count == 0)
                ApplicationPauseAgent.Event += OnApplicationPause;
            links.Add(link);
        }

        public static void DeleteLink(IExternalLink link)
        {
            if (links.Remove(link) && links.Count == 0)
                ApplicationPauseAgent.Event -= OnApplicationPause;
        }

        static void OnApplicationPause(bool pause)
        {
            if (!pause)
                return;
            // A copy, because a closed link deletes itself.
            foreach (IExternalLink link in new List<IExternalLink>(links))
                if (!link.IsStatic)
                    link.Show(false);
        }
    }
}
