/*
 * Asks for a gallery to be created under the given name, signed via GetDictionary and
 * GenerateSigningString; Validate does not check GalleryName.
 */
namespace TelleLio.Models.RequestModels.Impl
{
    public class CreateGalleryRequest : CoreRequestModel
    {
        public CreateGalleryRequest() : base()
        {

        }
        public string GalleryName { get; set; }


        public override void BuildSigningString(string pApiKey)
        {
            var message = GetDictionary();
            GenerateSigningString(pApiKey, message);
        }

        public bool Validate()
        {
            var ret = base.Validate();
            return ret;
        }
    }
}
