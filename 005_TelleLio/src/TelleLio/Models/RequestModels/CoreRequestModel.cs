/*
 * Adds required user name and password checks on top of the base checks. Validate hides the base
 * method rather than overriding it, so these checks run only when Validate is called through this
 * type or a subclass.
 */
namespace TelleLio.Models.RequestModels
{
    public abstract class CoreRequestModel : BaseRequestModel
    {
        public bool Validate()
        {
            bool retVal = base.Validate();

            if (string.IsNullOrWhiteSpace(this.UserName))
            {
                retVal = false;
                AddValidationError("User Name is required.");
            }

            if (string.IsNullOrWhiteSpace(this.Password))
            {
                retVal = false;
                AddValidationError("Password is required.");
            }

            return retVal;
        }
    }
}
