namespace Model.Project
{
    /// <summary>
    /// What a project saves in its project.json: its name and the student documentation tool's project.
    /// </summary>
    public class ProjectFile
    {
        public string Name = "";
        public string StudentDocumentationToolProject = "";
    }
}
