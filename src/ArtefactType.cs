/// <summary>Artefacts by their index in ArtifactsController.</summary>
public enum ArtefactType
{
    Hacker = 0
}
