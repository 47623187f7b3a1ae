/*
 * Builds the element by keeping the panel view and the canvas it draws on.
 */
namespace Tortaria.ViewModels.Controls
{
    public partial class TestConstraintElementVM
    {
        public TestConstraintElementVM(IPanel view, DrawCanvas drawCanvas)
        {
            this.view = view;
            this.drawCanvas = drawCanvas;
        }
    }
}
