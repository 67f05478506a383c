/*
 * Declares a source of promotions filtered by program type, with a PromotionsChanged event for
 * subscribers.
 */
using ML.CommonLibrary.Model.Game;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIVOVEX.Core.Service.Promotions
{
    public interface IPromotionsService
    {
        event EventHandler<EventArgs> PromotionsChanged;

        Task<IEnumerable<IPromotion>> GetAvailablePromotionsAsync(ProgramType programType);
    }
}
