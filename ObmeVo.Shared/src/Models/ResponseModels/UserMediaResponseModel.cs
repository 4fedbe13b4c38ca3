/*
 * Returns a list of Media entities in its Medias property.
 */
using System.Collections.Generic;
using ObmeVo.Shared.Entities;

namespace ObmeVo.Shared.Models.ResponseModels
{
    public class UserMediaResponseModel
    {
        public List<Media> Medias { get; set; }
    }
}
