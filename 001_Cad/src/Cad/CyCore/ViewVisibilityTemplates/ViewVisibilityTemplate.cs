/*
 * Named template holding the visibility categories to apply to views, plus three guids created
 * anew for every instance.
 */
using Cad.CyCore.Settings;
using System;
using Cad.MiveTro.Settings;

namespace Cad.CyCore.ViewVisibilityTemplates
{
    public class ViewVisibilityTemplate
    {
        public Guid EditTemplateGuid { get; } = Guid.NewGuid();
        public Guid DeleteTemplateGuid { get; } = Guid.NewGuid(); 
        public Guid AssignTemplateGuid { get; } = Guid.NewGuid();
        public string ViewName { get; set; }
        public ViewVisibleCategories VisibleCategories { get; set; }
    }
}
