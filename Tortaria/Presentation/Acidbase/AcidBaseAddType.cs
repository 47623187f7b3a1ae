namespace Tortaria.Presentation.Acidbase
{
    /// <summary>
    /// What the add dialog (AddAcidBaseViewModel) adds: an acid (H3O+) or a base (OH-).
    /// </summary>
    public enum AcidBaseAddType
    {
        Acid,
        Base
    }
}
