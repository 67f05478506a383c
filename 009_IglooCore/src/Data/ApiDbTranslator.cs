/*
 * Converts a game record received from the API into the database Game model. It copies the title
 * fields and rebuilds each detection action and startup argument as its database type, in source
 * order.
 */
using Igloo.Core.Data.ApiConnection;
using Igloo.Core.Data.Database.Models;
using System.Linq;

namespace Igloo.Core.Data
{
    internal static class ApiDbTranslator
    {
        internal static Game ApiToDb(GameDataModel gameDataModel)
        {
            Game game = new Game()
            {
                TitleId = gameDataModel.TitleId,
                TitleName = gameDataModel.Name,
                TelvirixStatus = gameDataModel.TELVIRIXStatus,
                TelvirixGameDetectionActions = new System.Collections.Generic.List<TelvirixGameDetection>(),
                TelvirixGameStartupArguments = new System.Collections.Generic.List<TelvirixGameStartupArgument>()
            };
            // A null DetectionActions or StartupArguments collection throws NullReferenceException
            // here, since foreach does not skip null.
            foreach (GameDetectionActions model in gameDataModel.DetectionActions)
            {
                TelvirixGameDetection tempGameDetAction = new TelvirixGameDetection()
                {
                    ActionId = model.ActionId,
                    Arguments = model.Arguments,
                    Priority = model.Priority
                };
                game.TelvirixGameDetectionActions.Add(tempGameDetAction);
            }
            foreach (GameStartupArgument model in gameDataModel.StartupArguments)
            {
                TelvirixGameStartupArgument tempGameStartArgument = new TelvirixGameStartupArgument()
                {
                    StarterId = model.StarterId,
                    Arguments = model.Arguments,
                    Priority = model.Priority,
                    DetectionRestriction = model.DetectionRestriction?.ToList(),
                    Other = model.Other
                };
                game.TelvirixGameStartupArguments.Add(tempGameStartArgument);
            }

            return game;
        }
    }
}
