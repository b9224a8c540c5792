public class ProjectSettings : GlobalSingletonBehaviour<ProjectSettings>
{
    public bool isLORVOZA_Collector;
    public bool isAllLevelsEnabled;
}
