/*
 * Defines record-level authorization requirements, each tagged with a screen character, and
 * handlers for the add and delete kinds. Each handler passes a principal holding a "SystemAdmin"
 * claim of exactly "true". Otherwise it asks RecordRightsAuthorizationService whether the user,
 * named by Identity.Name, may add or delete on that screen.
 */
using CalvaTra.Server.Core.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.Requirements
{
    /// <summary>
    /// Each subclass is a separate type, so an AuthorizationHandler&lt;T&gt; picks up only
    /// requirements of its own kind, plus any subclasses of that kind.
    /// </summary>
    public class RecordReq : IAuthorizationRequirement
    {
        public readonly char Screen;
        public RecordReq(char screen)
        {
            this.Screen = screen;
        }
    }
    public class AddRecordReq : RecordReq
    {
        public AddRecordReq(char screen):base(screen) { }
    }
    public class DeleteRecordReq : RecordReq
    {
        public DeleteRecordReq(char screen) : base(screen) { }
    }
    public class ReadRecordReq : RecordReq {
        public ReadRecordReq(char screen) : base(screen) { }
    }
    public class ReadRecordL1Req : RecordReq
    {
        public ReadRecordL1Req(char screen) : base(screen) { }
    }
    public class ReadRecordL2Req : RecordReq
    {
        public ReadRecordL2Req(char screen) : base(screen) { }
    }
    public class UpdateRecordReq : RecordReq
    {
        public UpdateRecordReq(char screen) : base(screen) { }
    }
    public class UpdateRecordL1Req : RecordReq
    {
        public UpdateRecordL1Req(char screen) : base(screen) { }
    }
    public class UpdateRecordL2Req : RecordReq
    {
        public UpdateRecordL2Req(char screen) : base(screen) { }
    }

    public class AddRecordHandler : AuthorizationHandler<AddRecordReq>
    {
        private readonly RecordRightsAuthorizationService authService;

        /// <summary>
        /// The service is resolved once, from a scope created here, and that one instance serves
        /// every later evaluation by this handler.
        /// </summary>
        public AddRecordHandler(IHost host)
        {
            this.authService = host.Services.CreateScope().ServiceProvider.GetRequiredService<RecordRightsAuthorizationService>();
        }
        protected async override Task HandleRequirementAsync(AuthorizationHandlerContext context, AddRecordReq requirement)
        {
            // The "||" short-circuits, so the rights service is not called for system admins.
            if ((context.User.HasClaim(c => c.Type == "SystemAdmin" && c.Value == "true")) || await authService.MayAdd(context.User.Identity.Name, requirement.Screen))
                context.Succeed(requirement);
        }
    }
    public class DeleteRecordHandler : AuthorizationHandler<DeleteRecordReq>
    {
        private readonly RecordRightsAuthorizationService authService;

        public DeleteRecordHandler(IHost host)
        {
            this.authService = host.Services.CreateScope().ServiceProvider.GetRequiredService<RecordRightsAuthorizationService>();
        }
        protected async override Task HandleRequirementAsync(AuthorizationHandlerContext context, DeleteRecordReq requirement)
        {
            // Same rule as adding, but asks MayDelete for the screen.
            if ((context.User.HasClaim(c => c.Type == "SystemAdmin" && c.Value == "true")) || await authService.MayDelete(context.User.Identity.Name, requirement.Screen))
                context.Succeed(requirement);
        }
    }
}
