/*
 * Common base for every request parameter object sent by these tasks.
 */
namespace Wizard
{
    public class BaseParam : Cute.PostParams
    {
    }
}
