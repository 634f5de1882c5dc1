/*
 * Lets a control set its caption from two template flags and a template id.
 */
namespace BelveRio.Infrastructure
{
    public interface ICanSetUsedTemplateCaption
    {
        void SetUsedTemplateCaption(bool pmNoTemplate, bool pmSelectedTemplate, string pmTemplateId);
    }
}
