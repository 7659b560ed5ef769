using System;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    ///Episode data transform
    /// </summary>
    public class CompleteModelHistoryDto
    {
        /// <summary>
        /// Timeline of the model
        /// </summary>
        public int TimelineVersion { get; set; }
        /// <summary>
        /// Parent timeline version of the model
        /// </summary>
        public int? ParentTimelineVersion { get; set; }
        /// <summary>
        /// Operation of the model
        /// </summary>
        public int Operation { get; set; }
        /// <summary>
        /// User originator that triggered the episode creation
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// User ssoId originator that triggered the episode creation 
        /// </summary>
        public string SSOUserId { get; set; }
        /// <summary>
        /// When the episode was created
        /// </summary>
        public DateTime Time { get; set; }
        /// <summary>
        /// Informational test as desired by the user
        /// </summary>
        public string Comment { get; set; }
    }
}
